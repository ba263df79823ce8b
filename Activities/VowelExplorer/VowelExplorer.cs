/*
 * Runs a vowel-sound multiple-choice activity as a state machine: each [State] method is a list of
 * steps picked by StateManager.Interaction, and a step hands WaitFor the audio, delay or download
 * it waits on. Intro loads media, and each question then passes through QuestionSetup, which
 * builds the answer component, into a scripted demo, a basic question or an advanced question.
 * Answer taps and check-mark presses arrive as events that jump to AnswerSelected and
 * AnswerSubmitted, which route to Correct or an Incorrect state. Correct advances _questionNumber
 * and returns to setup or ends in ActivityComplete, and the states pass data to each other through
 * fields.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Exceptions;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

#endregion Using Directives

namespace Imagine.Activities.VowelExplorer
{
    [ActivityVisibility(ReleaseLevel.VerificationAndValidation)]
    [ProductFeature(Product.TLS)]  
    public partial class VowelExplorer : Activity
    {
        #region Constants

        /// <summary>
        /// State IDs registered through the [State] attributes below and passed to
        /// StateManager.GoToState. 41 and 42 follow Level2DemoState as the rest of the level 2
        /// demo, and 111 to 115 are the incorrect-answer variants that AnswerSubmitted and
        /// IncorrectAdvanced choose between.
        /// </summary>
        protected const int IntroState = 10;
        protected const int QuestionSetupState = 20;
        protected const int DemoState = 30;
        protected const int Level2DemoState = 40;
        protected const int Level2DemoWordPressedState = 41;
        protected const int Level2DemoFinishState = 42;
        protected const int QuestionBasicState = 50;
        protected const int QuestionAdvancedState = 60;
        protected const int AnswerSelectedState = 80;
        protected const int AnswerSubmittedState = 90;
        protected const int CorrectState = 100;
        protected const int IncorrectBasicState = 110;
        protected const int IncorrectAdvancedState = 111;
        protected const int IncorrectAdvanced1IncorrectState = 112;
        protected const int IncorrectAdvanced2IncorrectState = 113;
        protected const int IncorrectAdvanced3IncorrectState = 114;
        protected const int IncorrectDemoState = 115;
        protected const int ActivityCompleteState = 120;
        protected const int TimedOutPlayAnimationsState = 130;
        /// <summary>
        /// Footer line shared by the progress dots and the check mark. The dots are first centered
        /// on y 555 (570 minus 15), and the check mark is centered on y 570, so a button 60 high
        /// has its top at 540.
        /// </summary>
        private const int FooterYPosition = 570;

        #endregion Constants
        
        #region Fields

        readonly IMultipleChoiceFactory _multipleChoiceFactory;
        readonly IProgressDotsFactory _progressDotsFactory;
        /// <summary>
        /// Question list for the current DataSet, loaded once in the constructor. Almost every step
        /// indexes QuestionDatas[_questionNumber], so _questionNumber must stay below its Count
        /// while a question is running.
        /// </summary>
        readonly VowelExplorerData _vowelExplorerData;
        IMultipleChoice _multipleChoice;
        IProgressDots _progressDots;
        /// <summary>
        /// Index into QuestionDatas of the current question, starting at 0. Only Correct advances
        /// it, in its step 4, so after the last question it equals Count; the question-box handler
        /// and IsAnimationInstruction check for that before indexing.
        /// </summary>
        int _questionNumber;
        /// <summary>
        /// Key of the level 1 placeholder question part, such as "Q1TargetGraphic"; Demo and
        /// QuestionBasic show that part by this name.
        /// </summary>
        string _questionName;
        /// <summary>
        /// The five praise clips loaded in LoadMedia; Correct plays one of them picked at random.
        /// </summary>
        readonly List<IAudio> _rewardAudios = new List<IAudio>();
        /// <summary>
        /// Names of question-part animations that TimedOutPlayAnimations replays when the learner
        /// times out or presses Listen on a level 2 or 3 question. States clear it when a new phase
        /// starts and add the prompt and letter animations they just played; only the first two
        /// entries are replayed.
        /// </summary>
        readonly List<string> _animationsToPlayOnTimeout = new List<string>();
        /// <summary>
        /// Animation question parts for level 2 and 3 questions, keyed by instruction name and
        /// filled once in LoadMedia. It is kept for the whole activity and passed to every advanced
        /// answer component, while level 1 questions get a fresh one-entry dictionary instead.
        /// </summary>
        readonly Dictionary<string, Question> _questionParts = new Dictionary<string, Question>();
        /// <summary>
        /// Number of progress dots: the question count, less one when question index 0 is a demo.
        /// </summary>
        int _numScorableQuestions;
        IButtonSprite _checkMark;
        Answer _selectedAnswer;
        /// <summary>
        /// Screen position of the selected answer box as reported by the answer component. It is 0
        /// before any selection, so the first UnhighlightAnswer in the answer handler acts on box
        /// 0.
        /// </summary>
        int _selectedAnswerIndex;
        /// <summary>
        /// Wrong submissions on the current question, reset in QuestionSetup. It picks the dot
        /// status and booster bit colour in Correct, the attempt number in ScoreQuestion, and the
        /// feedback the Incorrect states give; for example a third wrong advanced answer leads to
        /// IncorrectAdvanced3IncorrectState.
        /// </summary>
        int _incorrectCount;
        /// <summary>
        /// Taps counted in the level 2 demo; Level2DemoWordPressed moves on once it reaches 4.
        /// Nothing in this class resets it.
        /// </summary>
        int _numAnswersClickedInDemo;
        /// <summary>
        /// Set after the first basic question finishes its instructions; from then on QuestionBasic
        /// no longer disables input at its start.
        /// </summary>
        bool _instructionsPlayedOnce;
        IGraphic _background;
        IGraphic _splashScreen;
        IAudio _letsGoAudio;
        IAudio _instruct1;
        IAudio _instruct2;
        IAudio _instruct3;
        IAudio _instruct5;
        IAudio _instruct6;
        IAudio _instruct7;
        IAudio _instruct8;
        IAudio _instruct9;
        IAudio _instruct10;
        IAudio _instruct13;
        IAudio _instruct15;
        IAudio _instruct16;
        IAudio _instruct21;
        IAudio _instruct42;
        IAudio _instruct53;
        IAudio _instruct56;
        IAudio _instruct57;
        IAudio _instruct59;
        IAudio _instruct97;
        /// <summary>
        /// Ambience chosen by the first question's level in LoadMedia and started in Intro.
        /// </summary>
        IAudio _backgroundMusic;
        /// <summary>
        /// Per-question audio. SetCorrectSoundAudio and the question states assign these, and the
        /// last step of Correct disposes whichever are non-null before the next question is set up.
        /// </summary>
        IAudio _correctWordAudio;
        IAudio _correctLetterAudio;
        IAudio _distractorWordAudio;
        IAudio _correctSoundAudio;
        IAudio _correctSoundInstructionAudio;
        IAudio _correctSoundSelectedInstructionAudio;
        IAudio _correctTargetLetterAudio;
        /// <summary>
        /// Key into _questionParts of the letter animation for the current target sound, for
        /// example "Instruct44" for "/ĕ/"; null when the sound is not one of the ten handled in
        /// SetCorrectSoundAudio.
        /// </summary>
        string _correctTargetLetterAnimation;
        IAudio _correctSfx;
        IAudio _incorrectSfx;
        /// <summary>
        /// Audio sequence built in one step and played in a later step of the same state, so those
        /// two steps must stay in that order.
        /// </summary>
        AudioSequence _audioSeq;
        /// <summary>
        /// Clip of the answer the learner just tapped, named from the selected answer's data
        /// position.
        /// </summary>
        IAudio _wordAudio;
        /// <summary>
        /// State and interaction saved before jumping to TimedOutPlayAnimationsState, so that state
        /// can return to the step that was running.
        /// </summary>
        int _previousState;
        int _previousInteraction;
        /// <summary>
        /// Set after the first pass through step 2 of AnswerSelected and never cleared, so
        /// Instruct97 plays at most once and later level 2 word clips play without locking input.
        /// </summary>
        bool _checkAnswerInstructionPlayed;
        /// <summary>
        /// Score records grouped by skill name. PercentageData creates an entry the first time a
        /// skill is scored, and ScoreData submits the whole dictionary at the end.
        /// </summary>
        readonly Dictionary<string, ActivityPercentageData> _scoreResponses;
        /// <summary>
        /// Pending creation of the answer component. QuestionSetup waits on it in step 0 and reads
        /// Value in step 1, and Correct clears it once the component is disposed.
        /// </summary>
        TaskWaitEvent<IMultipleChoice> _multipleChoiceWaitEvent;

        #endregion Fields

        #region Test Accessors

        /// <summary>
        /// Protected read-only views of private state for test subclasses; the activity itself
        /// never reads them.
        /// </summary>
        protected Answer test_selectedAnswer
        {
            get
            {
                return _selectedAnswer;
            }
        }

        protected VowelExplorerData test_vowelExplorerData
        {
            get
            {
                return _vowelExplorerData;
            }
        }

        protected int test_questionNumber
        {
            get
            {
                return _questionNumber;
            }
        }

        protected IMultipleChoice test_multipleChoice
        {
            get
            {
                return _multipleChoice;
            }
        }

        protected IButtonSprite test_checkMark
        {
            get
            {
                return _checkMark;
            }
        }

        protected int test_incorrectCount
        {
            get
            {
                return _incorrectCount;
            }
        }

        #endregion Test Accessors

        #region Constructors

        /// <summary>
        /// Keeps the injected factories for the answer component and the progress dots, then loads
        /// the dataset's questions at once, so DynamicDataProvider and DataSet must already be
        /// usable after base construction.
        /// </summary>
        public VowelExplorer(ActivityDependencies dependencies, IMultipleChoiceFactory multipleChoiceFactory, IProgressDotsFactory progressDotsFactory)
            : base(dependencies)
        {
            _multipleChoiceFactory = multipleChoiceFactory;
            _progressDotsFactory = progressDotsFactory;
            _vowelExplorerData = new VowelExplorerDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _scoreResponses = new Dictionary<string, ActivityPercentageData>();
        }

        #endregion Constructors

        #region States

        [State(IntroState)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                // LoadMedia also hands WaitFor the progress dots download, so step 1 can
                // initialize the dots.
                case 0:
                    // Setup media references

                    LoadMedia();
                    break;
                case 1:
                    // Load progress dots
                    
                    _progressDots.Initialize();
                    // Centering puts the dots on y 555; the Location set a few lines below then
                    // places them at (45, 570).
                    _progressDots.CenterOnScreenAtY(FooterYPosition - 15);
                    // The dots stay hidden through the intro and the level 1 demo; QuestionBasic
                    // and QuestionAdvanced show them.
                    _progressDots.Hide();
                    
                    // Load check mark button
                    _progressDots.Location = new Point(45, 570);
                    // The check mark stays hidden until a question or demo reveals its answers.
                    _checkMark.Visible = false;
                    // Centers the button on an 800-wide screen and on the footer line: a 100 by 60
                    // button lands at (350, 540).
                    _checkMark.Location = new Point((800 - _checkMark.Width) / 2.0, FooterYPosition - _checkMark.Height / 2.0);
                    
                    // Only the instruction is waited on; the ambience starts in the same step and
                    // keeps playing under the later states.
                    StateManager.WaitFor(AudioManager.Play(_instruct1));

                    // Setup background music
                    AudioManager.PlaySfx(_backgroundMusic, .5f, true);
                    break;
                case 2:
                    // The splash graphic and the first instruction are only needed for the intro,
                    // so they are released before the first question.
                    _splashScreen.Dispose();
                    _instruct1.Dispose();
                    break;
                case 3:
                    StateManager.GoToState(QuestionSetupState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Builds and configures the answer component for QuestionDatas[_questionNumber], then
        /// picks the state that presents it. Each step needs the previous one: the component is
        /// created (step 0) before it is downloaded (1), configured (2), laid out (3 and 4) and
        /// wired to an answer handler (5), and step 6 routes by demo flag and question level.
        /// </summary>
        [State(QuestionSetupState)]
        public void QuestionSetup()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Initialize data needed for new question setup
                    
                    _incorrectCount = 0;

                    // First, let's get some references to all our data so we don't have to keep indexing each time

                    string target = _vowelExplorerData.QuestionDatas[_questionNumber].Target;
                    // ToList gives a separate list, which InitializeMultipleChoiceComponent turns
                    // into the wrong answers placed after the target.
                    var distractors = _vowelExplorerData.QuestionDatas[_questionNumber].Distractors.ToList();
                    
                    // Now, let's clean up any prior multiple choice component...
                    
                    if (_multipleChoice != null)
                    {
                        _multipleChoice.Dispose();
                    }

                    // We have 2 cases here, one for basic (level 1) questions, and the other for advanced (level 2) questions
                    // Notice, for level one, we simply need to create a fake question part here (thus the reason for generating 
                    // custom question name, questionParts dictionary, etc...
                    
                    if (_vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel == 1)
                    {
                        // Basic question case
                        
                        // This creates a graphic text question. We are creating a special Question that has all null except the GraphicMediaName.
                        // We do this to play into the scaffolding required to make the multiple choice component for level 1 work. The
                        // multipleChoice component does not give us the flexibility to dynamically create a component that only has text
                        // and does not have a question part
                        
                        var questionPart = new Question(null, null, null, null, null, null, null, null, null);
                        // The name is 1-based: question index 0 gives "Q1TargetGraphic", the media
                        // name the placeholder part points at.
                        _questionName = "Q" + (_questionNumber + 1) + "TargetGraphic";
                        questionPart.GraphicMediaName = _questionName;

                        // Now let's create a placeholder dictionary that the multiple component could use. Note, we use a different
                        // placeholder than the class _questionParts dictionary as we do not want the prior question parts to be disposed

                        var questionPartDictionary = new Dictionary<string, Question>();
                        // Only the placeholder goes into this dictionary, so a level 1 component
                        // has exactly one question part.
                        questionPartDictionary[_questionName] = questionPart;

                        // Initialize the multiple choice component with the placeholder dictionary

                        _multipleChoiceWaitEvent = InitializeMultipleChoiceComponent(questionPartDictionary, target, distractors);
                    }
                    else
                    {
                        // Advanced question case

                        // For many reasons the question part is much simpler here.

                        _multipleChoiceWaitEvent = InitializeMultipleChoiceComponent(_questionParts, target, distractors);
                    }

                    // Creation is asynchronous; the next step reads the finished component from
                    // this event.
                    StateManager.WaitFor(_multipleChoiceWaitEvent);
                    break;
                case 1:
                    // Download multiple choice component

                    _multipleChoice = _multipleChoiceWaitEvent.Value;
                    StateManager.WaitFor(_multipleChoice.Download());
                    break;
                case 2:
                {
                    // Set universal vowel explorer multiple choice options


                    // Load the pressed task for instructions audio
                    _multipleChoice.QuestionBoxPressed += MultipleChoiceOnQuestionBoxPressed;
                    
                    // All answers go in one row.
                    _multipleChoice.Rows = 1;

                    // Level 1 gets font size 120 with the question and answer areas at y 80 and
                    // 380; levels 2 and 3 share font size 40 with areas at y 70 and 370 and differ
                    // only in box and custom layer offsets. Any other level keeps the component's
                    // defaults.
                    int questionLevel = _vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel;
                        
                    switch (questionLevel)
                    {
                        case 1:
                            _multipleChoice.QuestionAreaLocation = new Point(0, 80);
                            _multipleChoice.AnswerAreaLocation = new Point(0, 380);
                            _multipleChoice.TextFontSize = 120;
                            _multipleChoice.QuestionBoxBufferSize = 20;
                            _multipleChoice.AnswerBoxAdjustment = new Point(-5, -10);
                            break;
                        case 2:
                            _multipleChoice.QuestionAreaLocation = new Point(0, 70);
                            _multipleChoice.AnswerAreaLocation = new Point(0, 370);
                            _multipleChoice.TextFontSize = 40;
                            _multipleChoice.QuestionBoxBufferSize = 10;
                            _multipleChoice.QuestionBoxAdjustment = new Point(15, -2);
                            _multipleChoice.AnswerBoxAdjustment = new Point(-5, 0);
                            _multipleChoice.QuestionCustomBackgroundAdjustment = new Point(-9, 48);
                            _multipleChoice.QuestionCustomForegroundAdjustment = new Point(-19, 71);
                            break;
                        case 3:
                            _multipleChoice.QuestionAreaLocation = new Point(0, 70);
                            _multipleChoice.AnswerAreaLocation = new Point(0, 370);
                            _multipleChoice.TextFontSize = 40;
                            _multipleChoice.QuestionBoxBufferSize = 10;
                            _multipleChoice.QuestionBoxAdjustment = new Point(0, -2);
                            _multipleChoice.AnswerBoxAdjustment = new Point(-5, 0);
                            _multipleChoice.QuestionCustomForegroundAdjustment = new Point(-33, 4);
                            break;
            
                    }
                    break;
                }
                case 3:
                    _multipleChoice.LayoutQuestionAndAnswers();
                    break;
                
                case 4:
                    _multipleChoice.LayoutQuestionAndAnswers();
                    break;
                // Level 2 demos use the demo handler, which disables each tapped word and counts
                // taps; every other question, level 3 demos included, uses the normal handler that
                // leads to the check mark flow.
                case 5:
                    // Hold reference to the selected answer and index same for later use

                    if (IsDemoQuestion() && _vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel == 2)
                    {
                        _multipleChoice.AnswerSelected += MultipleChoiceLevel2DemoOnAnswerSelected;
                    }
                    else
                    {
                        _multipleChoice.AnswerSelected += MultipleChoiceOnAnswerSelected;
                    }
                    break;
                case 6:
                    // We are ready to advance...
                    
                    if (IsDemoQuestion())
                    {
                        // A level 1 demo goes to DemoState and a demo of any other level to
                        // Level2DemoState, so a level 3 demo also runs the level 2 demo script.
                        StateManager.GoToState(_vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel == 1 ? DemoState : Level2DemoState);
                    }
                    else
                    {
                        // Levels 2 and 3 share the advanced script; a level outside 1 to 3 matches
                        // no case and no state change is made here.
                        switch (_vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel)
                        {
                            case 1:
                                StateManager.GoToState(QuestionBasicState);
                                break;
                            case 2:
                            case 3:
                                StateManager.GoToState(QuestionAdvancedState);
                                break;
                        }
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Scripted level 1 demo: it plays the target word's instructions with short pauses,
        /// reveals the answers and check mark, names the target sound, highlights all answers, and
        /// then hands control to the learner, whose tap goes through the normal answer handler.
        /// </summary>
        [State(DemoState)]
        public void Demo()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Setup appropriate question instruction
                    _multipleChoice.ShowQuestionPart(_questionName);
                    _multipleChoice.ShowQuestionArea();
                    _multipleChoice.HideAnswerArea();

                    // The demo always plays both opening clips, unlike QuestionBasic, which plays
                    // them only on question index 0.
                    var demoQuestionInstructionAudio = new AudioSequence(_instruct2, _instruct3);
                    StateManager.WaitFor(AudioManager.Play(demoQuestionInstructionAudio));
                    break;
                case 1:
                    // Play question part
                    
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());

                    // Initialize new instructions
                    _correctWordAudio = InitializeAudio("Q" + (_questionNumber + 1) + "CorrectAudio", AudioType.Music, AudioRequirement.Optional);
                    // The clip name is 1-based, e.g. "Q1CorrectAudio" for index 0, and is
                    // requested as optional; step 2 plays this sequence.
                    _audioSeq = new AudioSequence(_instruct5, _correctWordAudio);
                    break;
                case 2:
                    // Listen to vowel instruction

                    StateManager.WaitFor(AudioManager.Play(_audioSeq));
                    break;
                case 3:
                    // Wait
 
                    StateManager.WaitFor(Delay(500));
                    break;
                case 4:
                    // Listen to vowel instruction

                    var instruction6AudioSeq = new AudioSequence(_instruct6, _correctWordAudio);
                    StateManager.WaitFor(AudioManager.PlayInstruction(instruction6AudioSeq));
                    break;
                case 5:
                    // Wait
                    
                    StateManager.WaitFor(Delay(500));
                    break;
                case 6:
                    // Listen to vowel instruction

                    var instruction7AudioSeq = new AudioSequence(_instruct7, _correctWordAudio);
                    StateManager.WaitFor(AudioManager.PlayInstruction(instruction7AudioSeq));
                    break;
                case 7:
                    // Wait

                    StateManager.WaitFor(Delay(1500));
                    break;
                case 8:
                    // Display the answers, progress dots, and the checkmark button

                    var instruction8AudioSeq = new AudioSequence(_instruct8, _correctWordAudio);
                    StateManager.WaitFor(AudioManager.PlayInstruction(instruction8AudioSeq));
                    // Answers and the check mark appear while instruction 8 is still playing,
                    // because only the audio is waited on.
                    _multipleChoice.ShowAnswerArea();
                    _checkMark.Visible = true;
                    break;
                case 9:
                    // Wait

                    StateManager.WaitFor(Delay(500));
                    break;
                case 10:
                    // Instruct user about the sound in the word

                    var instruction9AudioSeq = new AudioSequence(_instruct9, _correctWordAudio);
                    StateManager.WaitFor(AudioManager.PlayInstruction(instruction9AudioSeq));
                    // Must run before step 11, which plays _correctSoundAudio, and before
                    // IncorrectDemo, which plays _correctLetterAudio.
                    SetCorrectSoundAudio();
                    break;
                case 11:
                    // Let user select the sound for the word

                    var instruction10AudioSeq = new AudioSequence(_instruct10, _correctSoundAudio);
                    StateManager.WaitFor(AudioManager.PlayInstruction(instruction10AudioSeq));
                    break;
                case 12:
                    // Wait

                    StateManager.WaitFor(Delay(500));
                    break;
                case 13:
                    // Highlight the correct answer and play the instruction again
                    
                    _multipleChoice.HighlightAnswers();
                    // The answers stay highlighted until this instruction ends.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct13));
                    break;
                case 14:
                    // Unhighlight the answers
                    
                    _multipleChoice.UnhighlightAnswers();

                    // Tapping the question box now replays the target word through
                    // MultipleChoiceOnQuestionBoxPressed.
                    _multipleChoice.EnableQuestionBox();
                    break;
                case 15:
                    // Last scripted step; later interactions fall to the default branch until an
                    // answer tap or a time-out changes state.
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Level 2 demo, played through animation question parts: after the intro animations it
        /// shows the answers, plays the target letter animation and instruction 53, highlights
        /// every answer and lets the learner tap words. Each tap goes through
        /// MultipleChoiceLevel2DemoOnAnswerSelected to Level2DemoWordPressedState.
        /// </summary>
        [State(Level2DemoState)]
        public void Level2Demo()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Hide the answer area, and then we will need to defer playing this animation until the delay state in the next case, so that we don't get the weird double playing animation
                    // issue between here and the following cases.

                    _multipleChoice.HideAnswerArea();

                    _multipleChoice.ShowQuestionArea();
                    // These keys exist only when LoadMedia ran for a level 2 or 3 first question.
                    _multipleChoice.ShowQuestionPart("Instruct2");
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    break;
                case 1:

                    _multipleChoice.ShowQuestionPart("Instruct100");
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    break;
                case 2:
                    // Show the answer area, and display the next animation

                    _multipleChoice.ShowAnswerArea();
                    
                    // Step 3 shows _correctTargetLetterAnimation, so the SetCorrectSoundAudio call
                    // in this step must come first.
                    _multipleChoice.ShowQuestionPart("Instruct43");
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());

                    // Setup the instructions audio required

                    SetCorrectSoundAudio();
                    break;
                case 3:

                    _multipleChoice.ShowQuestionPart(_correctTargetLetterAnimation);
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    break;
                case 4:
                    // Wait

                    StateManager.WaitFor(Delay(500));
                    break;
                case 5:
                    // Instruct user about the sound in the word

                    _multipleChoice.ShowQuestionPart("Instruct53");

                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    // Makes instruction 53 replayable on time-out or Listen while the learner
                    // explores the words.
                    _animationsToPlayOnTimeout.Add("Instruct53");
                    break;
                case 6:
                    // Highlight the answers

                    _multipleChoice.HighlightAnswers();
                    // The demo handler unhighlights each answer as it is tapped.
                    break;
                case 7:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Finishes the level 2 demo once all words were heard: it walks through the target sound
        /// again with input off, then swaps the demo tap handler for the normal one, re-enables the
        /// answers and asks for a real choice confirmed with the check mark.
        /// </summary>
        [State(Level2DemoFinishState)]
        public void Level2DemoFinsh()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // First, disable the user input and pace through this demo differently as the user cannot click on anything yet...

                    DisableUserInput(true);

                    StateManager.WaitFor(Delay(500));


                    // Drops instruction 53, queued by Level2Demo, before this phase queues its own
                    // animations.
                    _animationsToPlayOnTimeout.Clear();
                    _checkMark.Visible = true;
                    break;
                case 1:
                    
                    SetCorrectSoundAudio();

                    _multipleChoice.ShowQuestionPart("Instruct54");
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    _animationsToPlayOnTimeout.Add("Instruct54");

                    // A time-out replays instruction 54 first and then the letter animation, the
                    // order they play here.
                    _animationsToPlayOnTimeout.Add(_correctTargetLetterAnimation);
                    break;
                case 2:
                    
                    _multipleChoice.ShowQuestionPart(_correctTargetLetterAnimation);
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    break;
                case 3:
                    // Wait

                    StateManager.WaitFor(Delay(500));
                    break;
                case 4:
                    // Turn off the tap on the answer where we did the tap demo, and turn the rest of the answers on, and then...
                    // Listen to Instruct 56, which says to please tap on the hand...

                    _multipleChoice.AnswerSelected -= MultipleChoiceLevel2DemoOnAnswerSelected;
                    // The demo handler is removed first so a tap fires only one handler; from now
                    // on a tap goes to AnswerSelectedState as in a normal question.
                    _multipleChoice.AnswerSelected += MultipleChoiceOnAnswerSelected;
                    // The demo handler disabled each word on tap, so all answers are enabled again
                    // for the real choice.
                    _multipleChoice.EnableAnswers();

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct56));
                    break;
                case 5:
                    // Wait for the user to confirm the answer by selecting the hand

                    _multipleChoice.EnableQuestionBox();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }



        /// <summary>
        /// Runs once per word tapped in the level 2 demo. It counts the tap, stops any clip still
        /// playing, loads and plays the tapped word's clip, and after the fourth tap moves to
        /// Level2DemoFinishState; otherwise it waits for the next tap, which enters this state
        /// again.
        /// </summary>
        [State(Level2DemoWordPressedState)]
        public void Level2DemoWordPressed()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    
                    // Increment the number of answers clicked in the demo state. This is important, as once we have selected all 4 answers
                    // then we will navigate to the next state
                    _numAnswersClickedInDemo++;
                    
                    
                    // Stop the animation from the prior word that was clicked
                    
                    AudioManager.InterruptAudio();

                    // RandomizedOrder maps a box position to the answer's data position (see
                    // InitializeMultipleChoiceComponent): with order [2, 0, 3, 1], a tap on box 0
                    // of question index 0 loads "Q1Distractor2Audio". The correct word always
                    // loads "Q1CorrectAudio", whatever the question index.
                    List<int> questionOrderForPass = _multipleChoice.RandomizedOrder();
                    
                    // Setup audio instruction on word

                    _wordAudio = _selectedAnswer.IsCorrect ? InitializeAudio("Q1CorrectAudio", AudioType.Music, AudioRequirement.Optional) : InitializeAudio("Q" + (_questionNumber + 1) + "Distractor" + questionOrderForPass[_selectedAnswerIndex] + "Audio", AudioType.Music, AudioRequirement.Optional);

                    
                    break;
                // The clip is not waited on, so step 2 runs while it plays and the next tap can
                // interrupt it in step 0.
                case 1:
                    // Play the audio of the selected word
                
                    AudioManager.Play(_wordAudio);
                    break;
                case 2:
                    // When user is done selecting all 4 answers in the demo, let's go to the next state...

                    if (_numAnswersClickedInDemo >= 4)
                    {
                        // A word is disabled once tapped, so with a target and three distractors
                        // the fourth tap means every word has been heard.
                        StateManager.GoToState(Level2DemoFinishState);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Level 1 question. The opening clips play on question index 0 only and the right/wrong
        /// reminder on index 1 when the dataset has demo data; the word instructions then repeat
        /// with pauses while the answers, progress dots and check mark appear, and input opens at
        /// the end.
        /// </summary>
        [State(QuestionBasicState)]
        public void QuestionBasic()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Only the first basic question runs its script with input off; later ones
                    // leave input as the previous state set it.
                    if (_instructionsPlayedOnce == false)
                    {
                        DisableUserInput(true);
                    }

                    // Setup new question instruction

                    _multipleChoice.ShowQuestionPart(_questionName);
                    _multipleChoice.ShowQuestionArea();
                    _multipleChoice.HideAnswerArea();

                    // If we do have demo data, let's play the right / wrong instruction.
                    if (DatasetHasDemoData() && _questionNumber == 1)
                    {
                        // Only one of this branch and the next can run, since they need question
                        // indexes 1 and 0.
                        var rightWrongAudioSeq = new AudioSequence(_instruct42);
                        StateManager.WaitFor(AudioManager.Play(rightWrongAudioSeq));
                    }
                    
                    // Only play the instruction if this is the first question
                    
                    if (_questionNumber == 0)
                    {
                        var basicQuestionInstructionAudio = new AudioSequence(_instruct2, _instruct3);
                        StateManager.WaitFor(AudioManager.Play(basicQuestionInstructionAudio));
                    }

                    break;
                // Loaded here because steps 2, 4 and 6 pair it with instructions 6, 7 and 8, and
                // IncorrectBasic and the question-box handler play it too.
                case 1:
                    // Initialize new instructions
                    
                    _correctWordAudio = InitializeAudio("Q" + (_questionNumber + 1) + "CorrectAudio", AudioType.Music, AudioRequirement.Optional);
                    break;
                case 2:
                    // Listen to vowel instruction

                    var instruction6AudioSeq = new AudioSequence(_instruct6, _correctWordAudio);
                    StateManager.WaitFor(AudioManager.PlayInstruction(instruction6AudioSeq));
                    
                    // Only display the answers and progress dots at this point

                    _multipleChoice.ShowAnswerArea();
                    // Unlike the demo, the progress dots are shown here, together with the
                    // answers.
                    _progressDots.Show();
                    _checkMark.Visible = true;
                    break;
                case 3:
                    // Wait
                    
                    StateManager.WaitFor(Delay(500));
                    break;
                case 4:
                    // Listen to vowel instruction
                    
                    var instruction7AudioSeq = new AudioSequence(_instruct7, _correctWordAudio);
                    StateManager.WaitFor(AudioManager.PlayInstruction(instruction7AudioSeq));
                    break;
                case 5:
                    // Wait
                    
                    StateManager.WaitFor(Delay(1500));
                    break;
                case 6:
                    // Listen to vowel instruction
                    
                    var instruction8AudioSeq = new AudioSequence(_instruct8, _correctWordAudio);
                    StateManager.WaitFor(AudioManager.PlayInstruction(instruction8AudioSeq));
                    break;
                case 7:
                    _multipleChoice.EnableQuestionBox();
                    EnableUserInput(15000);
                    // Set last, so the next basic question skips the input lock in step 0.
                    _instructionsPlayedOnce = true;
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Level 2 and 3 question. Input is locked while animations play: the right/wrong reminder
        /// on question index 1 of a level 2 dataset with demo data, the two intro animations on
        /// index 0, then instruction 54 and the target letter animation, both queued for replay on
        /// time-out. The question box and input are then enabled.
        /// </summary>
        [State(QuestionAdvancedState)]
        public void QuestionAdvanced()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disable user input except for the question box

                    DisableUserInput(true);

                    // Clears animations queued by the previous question or demo, so a time-out
                    // replays only this question's.
                    _animationsToPlayOnTimeout.Clear();

                    // Setup new question instruction

                    _multipleChoice.ShowQuestionArea();
                    _multipleChoice.HideAnswerArea();
                    _progressDots.Show();

                    // If we do have demo data, let's play the right / wrong instruction for the advanced question, but only if that is also a level 2 question

                    if (DatasetHasDemoData() && _questionNumber == 1 && _vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel == 2)
                    {
                        // This key is loaded for level 2 and 3 first questions alike, so the level
                        // check here is what limits the reminder to level 2.
                        _multipleChoice.ShowQuestionPart("Instruct42");
                        StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    }

                    break;
                case 1:
                    // Initialize new instructions and display appropriate vowel letter peg
                    
                    if (_questionNumber == 0)
                    {
                        // Steps 1 and 2 do nothing on later questions, which go straight on to the
                        // answers.
                        _multipleChoice.ShowQuestionPart("Instruct2");

                        StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    }
                    break;
                case 2:
                    // Initialize new instructions and display appropriate vowel letter peg
                    
                    if (_questionNumber == 0)
                    {
                        _multipleChoice.ShowQuestionPart("Instruct100");

                        StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    }

                    break;
                case 3:
                    // Only display the answers, questionbox, and progress dots at this point
                    
                    _multipleChoice.ShowAnswerArea();
                    
                    if (IsDemoQuestion())
                    {
                        // The dots were already shown in step 0; this repeats it for demo
                        // questions.
                        _progressDots.Show();
                    }

                    _checkMark.Visible = true;
                    break;
                case 4:
                    // Turn vowel letter peg into appropriate vowel sound

                    SetCorrectSoundAudio();

                    // SetCorrectSoundAudio in this step sets _correctTargetLetterAnimation, which
                    // is queued here and shown in step 5.
                    _multipleChoice.ShowQuestionPart("Instruct54");
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    _animationsToPlayOnTimeout.Add("Instruct54");
                    _animationsToPlayOnTimeout.Add(_correctTargetLetterAnimation);
                    break;
                case 5:
                    
                    _multipleChoice.ShowQuestionPart(_correctTargetLetterAnimation);
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    break;
                case 6:
                    // Enable the question box, and then enable user input...
                  
                    _multipleChoice.EnableQuestionBox();
                    
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Entered on every tap handled by MultipleChoiceOnAnswerSelected, so choosing another
        /// answer restarts it. It enables the check mark, plays the tapped word on level 2
        /// questions, and on the first question plays the check-mark instruction once before
        /// handing input back.
        /// </summary>
        [State(AnswerSelectedState)]
        public void AnswerSelected()
        {
            switch (StateManager.Interaction)
            {
                case 0:

                    _multipleChoice.EnableQuestionBox();
                    
                    if (_vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel == 2)
                    {
                        // Same naming as in Level2DemoWordPressed, but the correct word uses the
                        // current question's 1-based number: tapping the target on index 2 loads
                        // "Q3CorrectAudio".
                        List<int> questionOrderForPass = _multipleChoice.RandomizedOrder();
                        
                        // Setup new instructions

                        _wordAudio = _selectedAnswer.IsCorrect ? InitializeAudio("Q" + (_questionNumber + 1) + "CorrectAudio", AudioType.Music, AudioRequirement.Optional) : InitializeAudio("Q" + (_questionNumber + 1) + "Distractor" + questionOrderForPass[_selectedAnswerIndex] + "Audio", AudioType.Music, AudioRequirement.Optional);
                        
                    }

                    // MultipleChoiceOnAnswerSelected unhighlighted the check mark before entering
                    // here; highlighting it again now points the learner at submitting the new
                    // choice.
                    _checkMark.Highlight();
                    _checkMark.Enable();

                    break;
                case 1:
                    if (_vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel == 2)
                    {
                        // Before the check-mark instruction has played, input is locked and the
                        // step waits for the word; afterwards the word plays without blocking so
                        // the learner can submit at once.
                        if(_checkAnswerInstructionPlayed)
                        {
                            AudioManager.Play(_wordAudio);
                        }
                        else
                        {
                            DisableUserInput(true);
                            StateManager.WaitFor(AudioManager.Play(_wordAudio));
                        }
                    }
                    break;
                case 2:
                    // Instruct97 is not waited on; its start and stop make the check mark flash
                    // through the audio event handlers. Level 3 questions never get it.
                    if (_questionNumber == 0 && !_checkAnswerInstructionPlayed && _vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel < 3)
                    {
                        AudioManager.PlayInstruction(_instruct97);
                    }

                    // Set whether or not the clip played, so later selections on any question skip
                    // both the clip and the input lock in step 1.
                    _checkAnswerInstructionPlayed = true;
                    break;
                case 3:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Runs when the check mark is pressed. It stops audio, turns the check mark off and, for a
        /// wrong answer, disables and grays that answer so it cannot be picked again; step 1 then
        /// routes to Correct or to the incorrect state for the question's level and demo flag.
        /// </summary>
        [State(AnswerSubmittedState)]
        public void AnswerSubmitted()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Stop listen instruction
                    
                    AudioManager.InterruptAudio();

                    _checkMark.Unhighlight();
                    _checkMark.Disable();

                    // Disable + gray out and unhighlight the current wrong answer
                    
                    if (_selectedAnswer.IsCorrect == false)
                    {
                        _multipleChoice.DisableAnswer(_selectedAnswerIndex);
                        _multipleChoice.UnhighlightAnswer(_selectedAnswerIndex);
                        _multipleChoice.GrayAnswer(_selectedAnswerIndex);
                    }
                    break;
                case 1:
                    // Check if the answer was correct

                    if (_selectedAnswer != null && _selectedAnswer.IsCorrect)
                    {
                        StateManager.GoToState(CorrectState);
                    }
                    else
                    {
                        // It was not correct...
                        
                        if (_vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel > 1)
                        {
                            // This is for an advanced question
                            
                            StateManager.GoToState(IncorrectAdvancedState);
                        }
                        else
                        {
                            // Wrong level 1 answers go to IncorrectDemoState on demo questions,
                            // which counts the miss without scoring it, and to IncorrectBasicState
                            // otherwise.
                            StateManager.GoToState(IsDemoQuestion() ? IncorrectDemoState : IncorrectBasicState);
                        }
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct answer. It scores non-demo questions, plays the effect and a random praise clip,
        /// replays the word and sound, then frees the question's audio and component and moves on
        /// to the next question or to ActivityComplete.
        /// </summary>
        [State(CorrectState)]
        public void Correct()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disabled user input
                    
                    DisableUserInput(true);
                    // Scoring in this step happens while the effect plays, since only the effect
                    // is waited on.
                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, .5f));

                    if (IsDemoQuestion() == false)
                    {
                        int pos;

                        // Dot index for this question: with demo data one is subtracted for the
                        // demo question, so question index 3 fills dot 2; without it, index 3
                        // fills dot 3.
                        if (DatasetHasDemoData() == false)
                        {
                            pos = _questionNumber;
                        }
                        else
                        {
                            pos = _questionNumber - 1;
                        }

                        // Update progress dots, boosterbits
                        if (_incorrectCount == 0)
                        {
                            // No miss gives Success and a green bit, one miss SuccessOnSecondTry
                            // and yellow; two or more give only a red bit and leave the dot at the
                            // Error status the Incorrect state set.
                            _progressDots.SetStatus(ProgressDotStatus.Success, pos);
                            RewardManager.AddBoosterBit(BoosterBitColor.Green);
                        }
                        else if (_incorrectCount == 1)
                        {
                            _progressDots.SetStatus(ProgressDotStatus.SuccessOnSecondTry, pos);
                            RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                        }
                        else
                        {
                            RewardManager.AddBoosterBit(BoosterBitColor.Red);
                        }

                        // Score

                        ScoreQuestion(true, _incorrectCount == 0);
                    }
                    break;
                case 1:
                    // Randomly pick a praise audio file and play it
                    
                    int randomNumber = RandomFactory.Next(_rewardAudios.Count);
                    // The praise clip is picked from _rewardAudios by the random index;
                    // SetCorrectSoundAudio then prepares the clips step 2 pairs up.
                    StateManager.WaitFor(AudioManager.Play(_rewardAudios[randomNumber]));

                    SetCorrectSoundAudio();
                    break;
                case 2:
                    // Initialize new audio
                    
                    if (_vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel > 1)
                    {
                        // Levels 2 and 3 replay the word followed by the sound-selected
                        // instruction; level 1 plays the letter clip followed by the sound clip,
                        // both set by SetCorrectSoundAudio in step 1.
                        _correctWordAudio = InitializeAudio("Q" + (_questionNumber + 1) + "CorrectAudio", AudioType.Music, AudioRequirement.Optional);
                        _audioSeq = new AudioSequence(_correctWordAudio, _correctSoundSelectedInstructionAudio);
                    }
                    else
                    {
                        _audioSeq = new AudioSequence(_correctLetterAudio, _correctSoundAudio);
                    }
                    break;
                case 3:
                    // Listen to instructions
                    
                    StateManager.WaitFor(AudioManager.Play(_audioSeq));
                    break;
                case 4:
                    EnableUserInput(15000);
                    // The index moves on here, before cleanup, so from this step on
                    // _questionNumber may equal Count; step 5 uses the new value to choose the
                    // next state.
                    _questionNumber++;
                    break;
                // Disposes the per-question audio and the answer component, and drops the creation
                // event so QuestionSetup starts from a new component.
                case 5:
                    
                    // Dispose of aud files
                    
                    if (_correctWordAudio != null) _correctWordAudio.Dispose();
                    if (_correctLetterAudio != null) _correctLetterAudio.Dispose();
                    if (_distractorWordAudio != null) _distractorWordAudio.Dispose();
                    if (_correctSoundAudio != null) _correctSoundAudio.Dispose();
                    if (_correctSoundInstructionAudio != null) _correctSoundInstructionAudio.Dispose();
                    if (_correctSoundSelectedInstructionAudio != null) _correctSoundSelectedInstructionAudio.Dispose();
                    if (_correctTargetLetterAudio != null) _correctTargetLetterAudio.Dispose();
                    
                    if (_multipleChoice != null) _multipleChoice.Dispose();
                    
                    _multipleChoiceWaitEvent = null;
                    
                    // Since we're moving on to the next question, let's re-hide the correct target animation so we don't play guide lines when starting on the new question...
                    
                    if (!string.IsNullOrEmpty(_correctTargetLetterAnimation) && _questionParts.ContainsKey(_correctTargetLetterAnimation))
                    {
                        // _correctTargetLetterAnimation still holds the finished question's key
                        // here, since SetCorrectSoundAudio has not yet run for the next one.
                        _questionParts[_correctTargetLetterAnimation].AnimationMedia.Visible = false;
                    }

                    int numQuestionData = _vowelExplorerData.QuestionDatas.Count;

                    // With 6 questions, finishing index 5 makes _questionNumber 6 and goes to
                    // ActivityCompleteState.
                    StateManager.GoToState(_questionNumber >= numQuestionData ? ActivityCompleteState : QuestionSetupState);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Wrong answer on a non-demo level 1 question. It counts the miss, marks the dot Error and
        /// scores it; on the first miss it replays instructions 15 and 8 with the word, and from
        /// the second miss on it plays instruction 21, whose start makes the correct answer flash.
        /// </summary>
        [State(IncorrectBasicState)]
        public void IncorrectBasic()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disable user input
                    
                    DisableUserInput(true);
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, .5f));

                    break;
                case 1:
                    // Update incorrect count
                
                    _incorrectCount++;

                    if (IsDemoQuestion() == false)
                    {
                        int pos;
                    
                        if (DatasetHasDemoData() == false)
                        {
                            pos = _questionNumber;
                        }
                        else
                        {
                            pos = _questionNumber - 1;
                        }

                        // Update progress dots
                        _progressDots.SetStatus(ProgressDotStatus.Error, pos);
                        // _incorrectCount was just incremented, so isFirstAttempt is false on
                        // every call from here.
                        ScoreQuestion(false, _incorrectCount == 0);
                    }
                    break;
                case 2:
                    // Step 3's pause runs on every miss, even when no clip played in this step.
                    if (_incorrectCount < 2)
                    {
                        // Listen to instructions
                    
                        var instruction15InstructionAudioSeq = new AudioSequence(_instruct15, _correctWordAudio);
                        StateManager.WaitFor(AudioManager.PlayInstruction(instruction15InstructionAudioSeq));
                    }
                    break;
                case 3:
                    // Wait
                    
                    StateManager.WaitFor(Delay(1500));
                    break;
                case 4:
                    if (_incorrectCount < 2)
                    {
                        var instruction8InstructionAudioSeq = new AudioSequence(_instruct8, _correctWordAudio);
                        StateManager.WaitFor(AudioManager.PlayInstruction(instruction8InstructionAudioSeq));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct21));
                    }
                    break;
                case 5:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Wrong answer on a level 2 or 3 question. It clears the replay list, counts and scores
        /// the miss, plays instruction 57 with the tapped distractor's word, and then branches on
        /// the miss count to one of three follow-up states.
        /// </summary>
        [State(IncorrectAdvancedState)]
        public void IncorrectAdvanced()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disable user input
                    
                    _animationsToPlayOnTimeout.Clear();
                    DisableUserInput(true);
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, .5f));

                    break;
                case 1:
                    // Update incorrect count
                
                    _incorrectCount++;

                    if (IsDemoQuestion() == false)
                    {
                        int pos;

                        if (DatasetHasDemoData() == false)
                        {
                            pos = _questionNumber;
                        }
                        else
                        {
                            pos = _questionNumber - 1;
                        }

                        // Update progress dots
                        _progressDots.SetStatus(ProgressDotStatus.Error, pos);
                        ScoreQuestion(false, _incorrectCount == 0);
                    }

                    break;
                case 2:
                    // Prepare new instructions

                    List<int> questionOrderForPass = _multipleChoice.RandomizedOrder();
                        
                    // Same naming as in AnswerSelected: order [3, 1, 0, 2] with box 0 tapped on
                    // index 1 gives "Q2Distractor3Audio".
                    _distractorWordAudio = InitializeAudio("Q" + (_questionNumber + 1) + "Distractor" + questionOrderForPass[_selectedAnswerIndex] + "Audio", AudioType.Music, AudioRequirement.Optional);

                    _audioSeq = new AudioSequence(_instruct57, _distractorWordAudio);

                    break;
                case 3:
                    // Listen to instruction
                    
                    StateManager.WaitFor(AudioManager.PlayInstruction(_audioSeq));
                    break;
                case 4:
                    // First miss replays the target sound with its animations; the second plays
                    // instruction 58 and the sound instruction; the third and later play
                    // instruction 21, which flashes the correct answer.
                    switch (_incorrectCount)
                    {
                        case 1:
                            StateManager.GoToState(IncorrectAdvanced1IncorrectState);
                            break;
                        case 2:
                            StateManager.GoToState(IncorrectAdvanced2IncorrectState);
                            break;
                        default:
                            StateManager.GoToState(IncorrectAdvanced3IncorrectState);
                            break;
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First wrong advanced answer: on level 2 it plays instruction 53 and pauses, then at any
        /// level replays instruction 54 and the letter animation, queues both for time-out replay,
        /// and reopens input.
        /// </summary>
        [State(IncorrectAdvanced1IncorrectState)]
        public void IncorrectAdvanced1Incorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Listen to instructions
                    
                    if (_vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel == 2)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct53));
                    }
                    break;
                case 1:
                    // Wait
                    
                    if (_vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel == 2)
                    {
                        StateManager.WaitFor(Delay(500));
                    }

                    // Runs on level 3 too, so step 2 has a letter animation key even when the
                    // level 2 steps were skipped.
                    SetCorrectSoundAudio();
                    break;
                case 2:
                    
                    _multipleChoice.ShowQuestionPart("Instruct54");
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    _animationsToPlayOnTimeout.Add("Instruct54");
                    _animationsToPlayOnTimeout.Add(_correctTargetLetterAnimation);
                    
                    break;
                case 3:
                    
                    _multipleChoice.ShowQuestionPart(_correctTargetLetterAnimation);
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    break;
                case 4:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
            
        }

        /// <summary>
        /// Second wrong advanced answer: the instruction 58 animation, the letter animation, then
        /// instruction 59 with the target's sound instruction clip; the two animations are queued
        /// for replay only in the last step.
        /// </summary>
        [State(IncorrectAdvanced2IncorrectState)]
        public void IncorrectAdvanced2Incorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:

                    _multipleChoice.ShowQuestionPart("Instruct58");
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());

                    SetCorrectSoundAudio();
                    break;
                case 1:
                    
                    _multipleChoice.ShowQuestionPart(_correctTargetLetterAnimation);
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    break;
                case 2:
                    // Wait
                    
                    StateManager.WaitFor(Delay(500));
                    break;
                case 3:
                    
                    // _correctSoundInstructionAudio comes from the SetCorrectSoundAudio call in
                    // step 0.
                    var instruction59AudioSeq = new AudioSequence(_instruct59, _correctSoundInstructionAudio);
                    StateManager.WaitFor(AudioManager.PlayInstruction(instruction59AudioSeq));
                    break;
                case 4:
                    _animationsToPlayOnTimeout.Add("Instruct54");
                    _animationsToPlayOnTimeout.Add(_correctTargetLetterAnimation);
                    
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Third or later wrong advanced answer: instruction 21 starts the correct answer flashing
        /// and input is enabled in the same step. The replay list stays empty, since
        /// IncorrectAdvanced cleared it.
        /// </summary>
        [State(IncorrectAdvanced3IncorrectState)]
        public void IncorrectAdvanced3Incorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct21));
                    EnableUserInput(15000);
                    
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Wrong answer on a level 1 demo. The miss is counted but not scored; the first miss
        /// replays the letter and sound clips and then instruction 13, and later misses play
        /// instruction 21.
        /// </summary>
        [State(IncorrectDemoState)]
        public void IncorrectDemo()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disable user input
                    
                    DisableUserInput(true);
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, .5f));

                    break;
                case 1:
                    // Update incorrect count
                    
                    _incorrectCount++;
                    break;
                case 2:
                    // The demo plays the letter clip that SetCorrectSoundAudio sets for the target
                    // sound, together with the current sound clip.
                    if (_incorrectCount < 2)
                    {
                        // Listen to instructions
                        
                        var instruction16AudioSeq = new AudioSequence(_correctLetterAudio, _correctSoundAudio);
                        StateManager.WaitFor(AudioManager.PlayInstruction(instruction16AudioSeq));
                    }
                    break;
                case 3:
                    // Wait
                    
                    StateManager.WaitFor(Delay(500));
                    break;
                case 4:
                    // Instruction 21's start flashes the correct answer; that flash stops when the
                    // learner selects the answer.
                    StateManager.WaitFor(_incorrectCount < 2 ? AudioManager.PlayInstruction(_instruct13) : AudioManager.PlayInstruction(_instruct21));
                    break;
                case 5:
                    
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// End of the activity: answers are disabled, scores submitted, the nav bar shown and the
        /// closing clip played; that clip's start and stop flash the ListenToWord button through
        /// the audio handlers.
        /// </summary>
        [State(ActivityCompleteState)]
        public void ActivityComplete()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Display end screen with nav bar

                    _multipleChoice.DisableAnswers();
                    
                    EnableUserInput(15000);
                    // Scores collected by ScoreQuestion over the run are submitted here, after the
                    // last question's cleanup.
                    ScoreData();
                    break;
                case 1:
                    NavBar.EnableButton(NavBarButton.ListenToWord, false);
                    NavBar.LegacyShow(false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Replays queued animations, then returns. It is entered from TimedOut or OnListenButton,
        /// which saved the state and interaction; input is off while up to two queued animations
        /// play in order, and step 2 goes back to the saved step.
        /// </summary>
        [State(TimedOutPlayAnimationsState)]
        public void TimedOutPlayAnimations()
        {
            switch (StateManager.Interaction)
            {
                case 0:

                    DisableUserInput(true);
                    AudioManager.InterruptAudio();
                    // With an empty list this step waits on nothing and the next one follows
                    // directly.
                    if (_animationsToPlayOnTimeout.Count > 0)
                    {
                        
                        _multipleChoice.ShowQuestionPart(_animationsToPlayOnTimeout[0]);
                        StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    }
                    break;
                case 1:
                    if (_animationsToPlayOnTimeout.Count > 1)
                    {
                        _multipleChoice.ShowQuestionPart(_animationsToPlayOnTimeout[1]);
                        StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    }
                    break;
                case 2:
                    EnableUserInput(15000);
                    // Returns to the saved interaction of the saved state, so the interrupted
                    // script carries on from where the jump happened.
                    StateManager.GoToState(_previousState, _previousInteraction);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion States

        #region Helpers

        /// <summary>
        /// The target is answer 0 and the distractors follow in data order, so RandomizedOrder
        /// gives a distractor's number (1 to 3) from its place on screen.
        /// </summary>
        private TaskWaitEvent<IMultipleChoice> InitializeMultipleChoiceComponent(Dictionary<string, Question> questionParts, string target, List<string> distractors)
        {
            var answers = new List<Answer> { new Answer(true, target) };
            answers.AddRange(distractors.Select(distractor => new Answer(false, distractor)));

            // The factory returns an event that completes with the component, which QuestionSetup
            // waits on. Answer boxes use the activity's MediaSet with three named box graphics for
            // the normal, highlighted and dimmed looks.
            return _multipleChoiceFactory.Create(new MultChoiceData(questionParts, answers)
            {
                MediaSet = MediaSet,
                AnswerBoxName = "AnswerBox",
                AnswerBoxHighlightName = "AnswerBoxHi",
                AnswerBoxDimName = "AnswerBoxDim"
            });
        }

        /// <summary>
        /// Loads what the activity keeps: fixed instructions, praise clips and effects, the
        /// animation parts and graphics for the first question's level, the progress dots and the
        /// check mark. It runs only in Intro's first step, when _questionNumber is 0, so the level
        /// of question index 0 selects the animations, background and ambience for the whole run.
        /// </summary>
        private void LoadMedia()
        {
            // Load audio

            _letsGoAudio = InitializeAudio("LetsGo", AudioType.Music);
            _instruct1 = InitializeAudio("Instruct1", AudioType.Music);
            _instruct2 = InitializeAudio("Instruct2", AudioType.Music);
            _instruct3 = InitializeAudio("Instruct3", AudioType.Music);
            _instruct5 = InitializeAudio("Instruct5", AudioType.Music);
            _instruct6 = InitializeAudio("Instruct6", AudioType.Music);
            _instruct7 = InitializeAudio("Instruct7", AudioType.Music);
            _instruct8 = InitializeAudio("Instruct8", AudioType.Music);
            _instruct9 = InitializeAudio("Instruct9", AudioType.Music);
            _instruct10 = InitializeAudio("Instruct10", AudioType.Music);
            _instruct13 = InitializeAudio("Instruct13", AudioType.Music);
            _instruct15 = InitializeAudio("Instruct15", AudioType.Music);
            _instruct21 = InitializeAudio("Instruct21", AudioType.Music);
            _instruct42 = InitializeAudio("Instruct42", AudioType.Music);
            _instruct53 = InitializeAudio("Instruct53", AudioType.Music);
            _instruct56 = InitializeAudio("Instruct56", AudioType.Music);
            _instruct57 = InitializeAudio("Instruct57", AudioType.Music);
            _instruct59 = InitializeAudio("Instruct59", AudioType.Music);
            _instruct97 = InitializeAudio("Instruct97", AudioType.Music);
            // Correct picks among these by _rewardAudios.Count, so a clip added here joins the
            // random choice.
            _rewardAudios.Add(InitializeAudio("Instruct27", AudioType.Music));
            _rewardAudios.Add(InitializeAudio("Instruct28", AudioType.Music));
            _rewardAudios.Add(InitializeAudio("Instruct29", AudioType.Music));
            _rewardAudios.Add(InitializeAudio("Instruct30", AudioType.Music));
            _rewardAudios.Add(InitializeAudio("Instruct31", AudioType.Music));
            _correctSfx = InitializeAudio("Correct_sfx", AudioType.Sfx);
            _incorrectSfx = InitializeAudio("Incorrect_sfx", AudioType.Sfx);

            // Load question media
            const int customBaseFileQuestionLevelTwo = 2;
            const int customBaseFileQuestionLevelThree = 3;
            int questionLevel = _vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel;


            // Animation parts use the instruction name as key and the same name with "s" as media,
            // for example key "Instruct54" with media "Instruct54s"; the states show them by key.
            if (questionLevel == customBaseFileQuestionLevelTwo || questionLevel == customBaseFileQuestionLevelThree)
            {
                const string instruction2Animation = "Instruct2";
                const string instruction42Animation = "Instruct42";
                const string instruction43Animation = "Instruct43";
                const string instruction54Animation = "Instruct54";
                const string instruction58Animation = "Instruct58";
                const string instruction100Animation = "Instruct100";
                const string instruction99Animation = "Instruct99";
                const string instruction44Animation = "Instruct44";
                const string instruction45Animation = "Instruct45";
                const string instruction46Animation = "Instruct46";
                const string instruction47Animation = "Instruct47";
                const string instruction48Animation = "Instruct48";
                const string instruction49Animation = "Instruct49";
                const string instruction50Animation = "Instruct50";
                const string instruction51Animation = "Instruct51";
                const string instruction52Animation = "Instruct52";
                _questionParts.Add(instruction2Animation, new Question(null, null, null, null, null, InitializeAnimation("Instruct2s"), null, null, null));
                _questionParts.Add(instruction42Animation, new Question(null, null, null, null, null, InitializeAnimation("Instruct42s"), null, null, null));
                _questionParts.Add(instruction43Animation, new Question(null, null, null, null, null, InitializeAnimation("Instruct43s"), null, null, null));
                _questionParts.Add(instruction54Animation, new Question(null, null, null, null, null, InitializeAnimation("Instruct54s"), null, null, null));
                _questionParts.Add(instruction58Animation, new Question(null, null, null, null, null, InitializeAnimation("Instruct58s"), null, null, null));
                _questionParts.Add(instruction100Animation, new Question(null, null, null, null, null, InitializeAnimation("Instruct100s"), null, null, null));

                // One letter animation per distinct target sound in the dataset. Dictionary.Add
                // throws on a duplicate key, so the ContainsKey check skips a sound already
                // loaded: two questions on "/ĕ/" load "Instruct44" once. Sounds outside the ten
                // cases load nothing.
                foreach (VowelExplorerData.QuestionData questionData in _vowelExplorerData.QuestionDatas)
                {
                    switch (questionData.TargetSound)
                    {
                        case "/ă/":
                            if (_questionParts.ContainsKey(instruction99Animation))
                            {
                                continue;
                            }

                            const string instruction99SAnimation = "Instruct99s";
                            _questionParts.Add(instruction99Animation, new Question(null, null, null, null, null, InitializeAnimation(instruction99SAnimation), null, null, null));
                            break;
                        case "/ĕ/":
                            if (_questionParts.ContainsKey(instruction44Animation))
                            {
                                continue;
                            }

                            const string instruction44SAnimation = "Instruct44s";
                            _questionParts.Add(instruction44Animation, new Question(null, null, null, null, null, InitializeAnimation(instruction44SAnimation), null, null, null));
                            break;
                        case "/ĭ/":
                            if (_questionParts.ContainsKey(instruction45Animation))
                            {
                                continue;
                            }

                            const string instruction45SAnimation = "Instruct45s";
                            _questionParts.Add(instruction45Animation, new Question(null, null, null, null, null, InitializeAnimation(instruction45SAnimation), null, null, null));
                            break;
                        case "/ŏ/":
                            if (_questionParts.ContainsKey(instruction46Animation))
                            {
                                continue;
                            }

                            const string instruction46SAnimation = "Instruct46s";
                            _questionParts.Add(instruction46Animation, new Question(null, null, null, null, null, InitializeAnimation(instruction46SAnimation), null, null, null));
                            break;
                        case "/ŭ/":
                            if (_questionParts.ContainsKey(instruction47Animation))
                            {
                                continue;
                            }

                            const string instruction47SAnimation = "Instruct47s";
                            _questionParts.Add(instruction47Animation, new Question(null, null, null, null, null, InitializeAnimation(instruction47SAnimation), null, null, null));
                            break;
                        case "/ā/":
                            if (_questionParts.ContainsKey(instruction48Animation))
                            {
                                continue;
                            }

                            const string instruction48SAnimation = "Instruct48s";
                            _questionParts.Add(instruction48Animation, new Question(null, null, null, null, null, InitializeAnimation(instruction48SAnimation), null, null, null));
                            break;
                        case "/ē/":
                            if (_questionParts.ContainsKey(instruction49Animation))
                            {
                                continue;
                            }

                            const string instruction49SAnimation = "Instruct49s";
                            _questionParts.Add(instruction49Animation, new Question(null, null, null, null, null, InitializeAnimation(instruction49SAnimation), null, null, null));
                            break;
                        case "/ī/":
                            if (_questionParts.ContainsKey(instruction50Animation))
                            {
                                continue;
                            }

                            const string instruction50SAnimation = "Instruct50s";
                            _questionParts.Add(instruction50Animation, new Question(null, null, null, null, null, InitializeAnimation(instruction50SAnimation), null, null, null));
                            break;
                        case "/ō/":
                            if (_questionParts.ContainsKey(instruction51Animation))
                            {
                                continue;
                            }

                            const string instruction51SAnimation = "Instruct51s";
                            _questionParts.Add(instruction51Animation, new Question(null, null, null, null, null, InitializeAnimation(instruction51SAnimation), null, null, null));
                            break;
                        case "/ū/":
                            if (_questionParts.ContainsKey(instruction52Animation))
                            {
                                continue;
                            }

                            const string instruction52SAnimation = "Instruct52s";
                            _questionParts.Add(instruction52Animation, new Question(null, null, null, null, null, InitializeAnimation(instruction52SAnimation), null, null, null));
                            break;
                    }
                }
            }

            // Instruction 53's animation is loaded for level 2 only; Level2Demo shows it and
            // queues it for replay.
            if (questionLevel == customBaseFileQuestionLevelTwo)
            {
                const string instruction53Animation = "Instruct53";
                _questionParts.Add(instruction53Animation, new Question(null, null, null, null, null, InitializeAnimation("Instruct53s"), null, null, null));
            }

            // Load graphics
            switch (_vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel)
            {
                // Only levels 1 to 3 set a background and ambience.
                case 1:
                    _background = InitializeGraphic("Background1");
                    _backgroundMusic = InitializeAudio("BGAmbience1_sfx", AudioType.Sfx);
                    break;
                case 2:
                    _background = InitializeGraphic("Background2");
                    _backgroundMusic = InitializeAudio("BGAmbience2_sfx", AudioType.Sfx);
                    break;
                case 3:
                    _background = InitializeGraphic("Background3");
                    _backgroundMusic = InitializeAudio("BGAmbience3_sfx", AudioType.Sfx);
                    break;
            }
            _background.Location = Point.Origin;

            _splashScreen = InitializeGraphic("SplashScreen");
            _splashScreen.Location = Point.Origin;

            // Load progress dots

            _numScorableQuestions = _vowelExplorerData.QuestionDatas.Count;
            
            // IsDemoQuestion reads index 0 here, so only a demo at index 0 lowers the dot count: 6
            // questions with a demo first give 5 dots.
            if (IsDemoQuestion())
            {
                _numScorableQuestions -= 1;
            }

            // Always hard code the number of progress dots to the number of questions we actually have, even if we are showing a demo data
            
            _progressDots = _progressDotsFactory.Create(_numScorableQuestions, 5);
            // Intro's first step waits on this download before step 1 initializes the dots.
            StateManager.WaitFor(_progressDots.Download());

            _checkMark = InitializeButtonSprite("Check_button", "Check_button_hi", "Check_button_down");
            // Each press goes to AnswerSubmittedState, which acts on the stored _selectedAnswer.
            _checkMark.Pressed += CheckMarkOnPressed;
        }

        /// <summary>
        /// Chooses, from the current question's target sound, the clips and animation key later
        /// steps use: the sound, its instruction, its selected instruction, the target letter clip
        /// and animation key, and the letter clip. Each call loads new audio objects. An unknown
        /// sound sets all six fields to null.
        /// </summary>
        private void SetCorrectSoundAudio()
        {
            string targetSound = _vowelExplorerData.QuestionDatas[_questionNumber].TargetSound;
            switch (targetSound)
            {
                case "/ă/":
                    _correctSoundAudio = InitializeAudio("Instruct37", AudioType.Music);
                    _correctSoundInstructionAudio = InitializeAudio("Instruct65", AudioType.Music);
                    _correctSoundSelectedInstructionAudio = InitializeAudio("Instruct75", AudioType.Music);
                    _correctTargetLetterAudio = InitializeAudio("Instruct99", AudioType.Music);
                    // The animation key matches the one LoadMedia stores for the same sound, so
                    // ShowQuestionPart can find it.
                    _correctTargetLetterAnimation = "Instruct99";
                    // The /ă/ case also stores this clip in _instruct16. No other sound sets
                    // _instruct16.
                    _correctLetterAudio = _instruct16 = InitializeAudio("Instruct16", AudioType.Music);
                    break;
                
                case "/ĕ/":
                    _correctSoundAudio = InitializeAudio("Instruct38", AudioType.Music);
                    _correctSoundInstructionAudio = InitializeAudio("Instruct66", AudioType.Music);
                    _correctSoundSelectedInstructionAudio = InitializeAudio("Instruct76", AudioType.Music);
                    _correctTargetLetterAudio = InitializeAudio("Instruct44", AudioType.Music);
                    _correctTargetLetterAnimation = "Instruct44";
                    _correctLetterAudio = InitializeAudio("Instruct17", AudioType.Music);
                    break;
                case "/ĭ/":
                    _correctSoundAudio = InitializeAudio("Instruct39", AudioType.Music);
                    _correctSoundInstructionAudio = InitializeAudio("Instruct67", AudioType.Music);
                    _correctSoundSelectedInstructionAudio = InitializeAudio("Instruct77", AudioType.Music);
                    _correctTargetLetterAudio = InitializeAudio("Instruct45", AudioType.Music);
                    _correctTargetLetterAnimation = "Instruct45";
                    _correctLetterAudio = InitializeAudio("Instruct18", AudioType.Music);
                    break;
                case "/ŏ/":
                    _correctSoundAudio = InitializeAudio("Instruct40", AudioType.Music);
                    _correctSoundInstructionAudio = InitializeAudio("Instruct68", AudioType.Music);
                    _correctSoundSelectedInstructionAudio = InitializeAudio("Instruct78", AudioType.Music);
                    _correctTargetLetterAudio = InitializeAudio("Instruct46", AudioType.Music);
                    _correctTargetLetterAnimation = "Instruct46";
                    _correctLetterAudio = InitializeAudio("Instruct19", AudioType.Music);
                    break;
                case "/ŭ/":
                    _correctSoundAudio = InitializeAudio("Instruct41", AudioType.Music);
                    _correctSoundInstructionAudio = InitializeAudio("Instruct69", AudioType.Music);
                    _correctSoundSelectedInstructionAudio = InitializeAudio("Instruct79", AudioType.Music);
                    _correctTargetLetterAudio = InitializeAudio("Instruct47", AudioType.Music);
                    _correctTargetLetterAnimation = "Instruct47";
                    _correctLetterAudio = InitializeAudio("Instruct20", AudioType.Music);
                    break;
                case "/ā/":
                    _correctSoundAudio = InitializeAudio("Instruct32", AudioType.Music);
                    _correctSoundInstructionAudio = InitializeAudio("Instruct60", AudioType.Music);
                    _correctSoundSelectedInstructionAudio = InitializeAudio("Instruct70", AudioType.Music);
                    _correctTargetLetterAudio = InitializeAudio("Instruct48", AudioType.Music);
                    _correctTargetLetterAnimation = "Instruct48";
                    // Short and long vowels of one letter share a letter clip: "/ā/" uses
                    // "Instruct16" like "/ă/", and "/ē/" uses "Instruct17" like "/ĕ/".
                    _correctLetterAudio = InitializeAudio("Instruct16", AudioType.Music);
                    break;
                case "/ē/":
                    _correctSoundAudio = InitializeAudio("Instruct33", AudioType.Music);
                    _correctSoundInstructionAudio = InitializeAudio("Instruct61", AudioType.Music);
                    _correctSoundSelectedInstructionAudio = InitializeAudio("Instruct71", AudioType.Music);
                    _correctTargetLetterAudio = InitializeAudio("Instruct49", AudioType.Music);
                    _correctTargetLetterAnimation = "Instruct49";
                    _correctLetterAudio = InitializeAudio("Instruct17", AudioType.Music);
                    break;
                case "/ī/":
                    _correctSoundAudio = InitializeAudio("Instruct34", AudioType.Music);
                    _correctSoundInstructionAudio = InitializeAudio("Instruct62", AudioType.Music);
                    _correctSoundSelectedInstructionAudio = InitializeAudio("Instruct72", AudioType.Music);
                    _correctTargetLetterAudio = InitializeAudio("Instruct50", AudioType.Music);
                    _correctTargetLetterAnimation = "Instruct50";
                    _correctLetterAudio = InitializeAudio("Instruct18", AudioType.Music);
                    break;
                case "/ō/":
                    _correctSoundAudio = InitializeAudio("Instruct35", AudioType.Music);
                    _correctSoundInstructionAudio = InitializeAudio("Instruct63", AudioType.Music);
                    _correctSoundSelectedInstructionAudio = InitializeAudio("Instruct73", AudioType.Music);
                    _correctTargetLetterAudio = InitializeAudio("Instruct51", AudioType.Music);
                    _correctTargetLetterAnimation = "Instruct51";
                    _correctLetterAudio = InitializeAudio("Instruct19", AudioType.Music);
                    break;
                case "/ū/":
                    _correctSoundAudio = InitializeAudio("Instruct36", AudioType.Music);
                    _correctSoundInstructionAudio = InitializeAudio("Instruct64", AudioType.Music);
                    _correctSoundSelectedInstructionAudio = InitializeAudio("Instruct74", AudioType.Music);
                    _correctTargetLetterAudio = InitializeAudio("Instruct52", AudioType.Music);
                    _correctTargetLetterAnimation = "Instruct52";
                    _correctLetterAudio = InitializeAudio("Instruct20", AudioType.Music);
                    break;
                 default:
                    // Correct's IsNullOrEmpty check then skips hiding a letter animation.
                    _correctSoundAudio = null;
                    _correctSoundInstructionAudio = null;
                    _correctSoundSelectedInstructionAudio = null;
                    _correctTargetLetterAudio = null;
                    _correctTargetLetterAnimation = null;
                    _correctLetterAudio = null;
                    break;
            }
        }

        /// <summary>
        /// Demo flag of the current question; it reads QuestionDatas[_questionNumber], so it needs
        /// that index in range.
        /// </summary>
        private bool IsDemoQuestion()
        {
            return _vowelExplorerData.QuestionDatas[_questionNumber].IsDemo;
        }

        /// <summary>
        /// Returns whether any question of this dataset is a demo question.
        /// </summary>

        private bool DatasetHasDemoData()
        {
            // Used to shift dot positions and reported question numbers by one when demo data
            // exists.
            return _vowelExplorerData.QuestionDatas.Any(questionData => questionData.IsDemo);
        }
        
        #endregion Helpers

        #region Events

        /// <summary>
        /// Since this is a simple component with only text, we need to queue the answer audio completion instruction myself since I didn't
        /// fully develop this feature to have audio on the answers...
        /// </summary>

        private void MultipleChoiceOnQuestionBoxPressed(object sender, PressEventArgs pressEventArgs)
        {
            // Once Correct has advanced past the last question, indexing would go out of range, so
            // presses are ignored.
            if (_questionNumber >= _vowelExplorerData.QuestionDatas.Count)
            {
                // If we have finished the activity, we should no longer let the overlap page to continue to play the audio
                return;
            }
            
            // Level 1 replays the target word; levels 2 and 3 replay the target letter clip from
            // SetCorrectSoundAudio. It is not waited on, so it overlaps whatever step is running.
            AudioManager.Play(_vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel == 1 ? _correctWordAudio : _correctTargetLetterAudio);
        }

        /// <summary>
        /// Normal tap handler: it moves the highlight to the tapped answer, stops any flash on it,
        /// unhighlights the check mark and restarts AnswerSelectedState.
        /// </summary>
        private void MultipleChoiceOnAnswerSelected(object sender, AnswerSelectedEventArgs answerSelectedEventArgs)
        {
            // Clears the previous choice's highlight before the index is overwritten.
            _multipleChoice.UnhighlightAnswer(_selectedAnswerIndex);

            _selectedAnswer = answerSelectedEventArgs.AnswerSelected;
            _selectedAnswerIndex = answerSelectedEventArgs.Index;
            
            // When user previously pressed wrong answer, we need to turn off the flashing animation

            _multipleChoice.StopFlashingAnswer(_selectedAnswerIndex);

            _multipleChoice.HighlightAnswer(_selectedAnswerIndex);
            _checkMark.Unhighlight();
            
            StateManager.GoToState(AnswerSelectedState);
        }
        
        /// <summary>
        /// Level 2 demo tap handler: records the tap, turns that word off so it is heard once, and
        /// goes to Level2DemoWordPressedState, which uses the stored index. Level2DemoFinsh swaps
        /// it for the normal handler.
        /// </summary>
        private void MultipleChoiceLevel2DemoOnAnswerSelected(object sender, AnswerSelectedEventArgs answerSelectedEventArgs)
        {
            _selectedAnswer = answerSelectedEventArgs.AnswerSelected;
            _selectedAnswerIndex = answerSelectedEventArgs.Index;

            _multipleChoice.UnhighlightAnswer(_selectedAnswerIndex);
            _multipleChoice.DisableAnswer(_selectedAnswerIndex);

            StateManager.GoToState(Level2DemoWordPressedState);
        }

        /// <summary>
        /// Any press submits the current _selectedAnswer through AnswerSubmittedState.
        /// </summary>
        private void CheckMarkOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            StateManager.GoToState(AnswerSubmittedState);
        }

        #endregion Events
        
        #region Audio Events

        /// <summary>
        /// Ties visual cues to clip names: Instruct21 flashes the correct answer, Instruct97 the
        /// check mark and LetsGo the ListenToWord button, and the stop handler ends the last two.
        /// The base handler is called afterwards in every case.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "Instruct21":
                    // CorrectAnswer gives the index to flash; the flash is stopped per answer in
                    // MultipleChoiceOnAnswerSelected.
                    _multipleChoice.StartFlashingAnswer(_multipleChoice.CorrectAnswer());
                    break;
                case "Instruct97":
                {
                    _checkMark.StartFlashing();
                    break;
                }
                case "LetsGo":
                    NavBar.StartFlashing(NavBarButton.ListenToWord);
                    break;
            }

            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "Instruct97":
                {
                    _checkMark.StopFlashing();
                    break;
                }
                case "LetsGo":
                    NavBar.StopFlashing(NavBarButton.ListenToWord);
                    break;
            }

            base.AudioManager_AudioStopped(sender, e);
        }

        #endregion Audio Events

        #region Activity Overrides

        /// <summary>
        /// True while a level 2 or 3 question is running and has queued animations; then time-outs
        /// and Listen presses replay them instead of the base behavior. The index check keeps it
        /// false after the last question.
        /// </summary>
        public bool IsAnimationInstruction()
        {
            int questionsTotal = _vowelExplorerData.QuestionDatas.Count;

            if (_questionNumber < questionsTotal && _vowelExplorerData.QuestionDatas[_questionNumber].QuestionLevel > 1 && _animationsToPlayOnTimeout.Count > 0)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Saves the running state and step before the jump so TimedOutPlayAnimations can come back
        /// to them; otherwise the base time-out handling runs.
        /// </summary>
        public override void TimedOut(int timedOutTimes)
        {
            if (IsAnimationInstruction())
            {
                _previousState = StateManager.State;
                _previousInteraction = StateManager.Interaction;
                StateManager.GoToState(TimedOutPlayAnimationsState);
            }
            else
            {
                base.TimedOut(timedOutTimes);
            }
        }

        /// <summary>
        /// Same rule as TimedOut, applied to the Listen button.
        /// </summary>
        public override void OnListenButton()
        {
            if (IsAnimationInstruction())
            {
                _previousState = StateManager.State;
                _previousInteraction = StateManager.Interaction;
                StateManager.GoToState(TimedOutPlayAnimationsState);
            }
            else
            {
                base.OnListenButton();
            }
        }

        #endregion Activity Overrides
        
        #region Scoring

        /// <summary>
        /// Score record for the current question's skill, created with zero counts on first use so
        /// callers can update it directly. It reads the current question, so it needs
        /// _questionNumber in range.
        /// </summary>
        private ActivityPercentageData PercentageData
        {
            get
            {
                // Get the current skill name, and should this not be in our score responses hash, we need to add it
                string skill = _vowelExplorerData.QuestionDatas[_questionNumber].SkillName;
                    
                if (!_scoreResponses.ContainsKey(skill))
                {
                    _scoreResponses[skill] = new ActivityPercentageData { NumCorrect = 0, NumPossible = 0 };
                }
                    
                return _scoreResponses[skill];
            }
        }
        
        /// <summary>
        /// Records one scored attempt for the current question under its skill. A wrong attempt
        /// stores the 1-based position of the chosen text among the distractors as its response; a
        /// correct one stores 0 and adds to NumPossible. NumCorrect grows only when the correct
        /// answer came on the first try.
        /// </summary>
        private void ScoreQuestion(bool isCorrect, bool isFirstAttempt)
        {
            // If question was wrong, get the index of the wrong word for credit by partial score
            int selectedIndex = 0;
            
            if (isCorrect == false)
            {
                // Distractors ["pen", "pin", "pun"] with "pin" chosen give FindIndex 1, stored as
                // 2.
                selectedIndex = _vowelExplorerData.QuestionDatas[_questionNumber].Distractors.FindIndex(item => item == _selectedAnswer.Text);
                selectedIndex++;
            }
            else
            {
                PercentageData.NumPossible += 1;
            }
            // This calculation AND the incorrect count logic is for the Reporting team, asking to count a incorrect-then-correct sequence of attempts as 2 attempts, not just 1
            int attempt = isFirstAttempt ? 1 : isCorrect ? (_incorrectCount + 1) : _incorrectCount;
        	
            // Attempt numbers: right first time gives 1, a first miss 1 and a second miss 2, and
            // right after one miss 2. QuestionNumber is 1-based either way: index 0 gives 1
            // without demo data, and index 1 gives 1 with a demo first.
            var activityInfo = new ActivityQuestionInfo 
            { 
                Response = Convert.ToInt16(isCorrect ? 0 : selectedIndex), 
                AttemptNumber = Convert.ToInt16(attempt), 
                QuestionNumber = Convert.ToInt16(DatasetHasDemoData() ? _questionNumber : _questionNumber + 1)
            };
            // The property is read again for each update, and every read returns the same entry
            // for this question's skill.
            PercentageData.Responses.Add(activityInfo);

            // because "at least one attempt" is the definition of a NumCorrect (which gets to define its own denominator),
            // and we can't do that for a NumPossible, we must increment NumPossible every activity.
            if (isFirstAttempt)
            {
                PercentageData.NumCorrect++;
            }
        }

        /// <summary>
        /// Hands the per-skill records to the base activity; ActivityComplete calls it once.
        /// </summary>
        private void ScoreData()
        {
            SetPercentageScoresData(_scoreResponses);
        }
        #endregion Scoring
    }
}
