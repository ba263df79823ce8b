/*
 * Runs a Spanish-language vocabulary practice on top of the VocabDash runner game: the player
 * collects fruit and vocabulary pickups in timed runs, and each run ends with a picture-choice
 * question about a target word and its definition. Word, definition and picture data come from the
 * dataset in Init and are read by position, where TimesThru indexes the current question and
 * TimesThru - 1 the one just answered. A first or second wrong answer flags the word, and
 * CheckIfNeedsToBeReview appends it to the end of the word list and rebuilds the progress dots.
 * Run_State3 then replays the stored dot statuses into the new bar. Keyboard presses and touch
 * swipes both move the player and drive a three-step tutorial state, and a separate run state
 * handles the countdown and the per-frame game loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using Imagine.Activities.VocabDash;
using Imagine.Activities.WordAlert;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Uniject;
using UnityEngine;
using Object = UnityEngine.Object;
using KeyCode = UnityEngine.KeyCode;
using AudioType = Imagine.Interface.Enum.AudioType;
using Rect = QuaviTix.Rect;
using TextAlignment = UnityEngine.TextAlignment;

namespace Imagine.Activities.VocabularioDeLecturaPractica {
    [ActivityVisibility(ReleaseLevel.Sandbox, ReleaseVisibility.All)]
    [ProductFeature(Product.Imagine)]
    public class VocabularioDeLecturaPractica : VocabDash.VocabDash {
        /// <summary>
        /// Extra state ids handled by this class through StateAttribute; the state ids 2, 4 and 5
        /// that this class sends control to are handled by the base class.
        /// </summary>
        protected const int TutorialState = 6;
        protected const int RunState2 = 7;
        /// <summary>
        /// Passed to EnableUserInput each time the tutorial waits for the player to make the
        /// requested move.
        /// </summary>
        private const int SetTimeout = 60000;
        private VocabularioDeLecturaPracticaDatasetData _data;
        private int _tutorialTimesThrough; // 0 for the first time, 1 for the second time, 2 for the third time
        /// <summary>
        /// Search start inside the lowercased definition text for cue-point lookups; reset to 0
        /// whenever the current definition audio starts.
        /// </summary>
        private int _highlightIndex;
        /// <summary>
        /// Word count before any review words are appended. A TimesThru of at most this value means
        /// a first-pass question, and a larger one means a review question.
        /// </summary>
        private int _initialActivityLength;
        private bool _isInTutorial;
        /// <summary>
        /// Set by either incorrect-answer handler. Read by CheckIfNeedsToBeReview and Run_State3,
        /// and cleared once Run_State3 has rebuilt the progress bar.
        /// </summary>
        private bool _needsToBeReviewed;
        /// <summary>
        /// Keyed by skill; first-pass words sharing a Skill are combined in SetSkillData, so the
        /// skill counts as correct only if every such word was answered correctly.
        /// </summary>
        private readonly Dictionary<string, bool> _scoring;

        /// <summary>
        /// Picture inside the button the player last pressed, taken as that button's last child in
        /// PressedButton.
        /// </summary>
        private IGraphic _choiceGraphic;
        /// <summary>
        /// Always the picture of the first GraphicList entry, because SetUpChoices puts the answer
        /// on ChoiceButtons[0].
        /// </summary>
        private IGraphic _correctGraphic;
        /// <summary>
        /// Sized for four choices; SetUpChoices fills one slot per GraphicList entry, so a list
        /// longer than four would overflow it.
        /// </summary>
        private IGraphic[] _choiceGraphics;
        protected IRectangleSprite test_questionRectangleToClickOn {
            get { return _questionRectangleToClickOn; }
        }

        private IRectangleSprite _questionRectangleToClickOn;

        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        protected IText test_targetWord {
            get { return _targetWord; }
        }

        private IText _targetWord;

        /// <summary>
        /// One status per answered question, in order, added in SetSkillData; replayed into a
        /// freshly created progress bar after a review word is appended.
        /// </summary>
        private readonly List<ProgressDotStatus> _progressDotList;
        /// <summary>
        /// Four fixed button positions in a 2 by 2 grid, shuffled per question in PlaceButtons so
        /// the correct button, always ChoiceButtons[0], lands in a random spot.
        /// </summary>
        private readonly List<Point> _buttonPlacedList;
        /// <summary>
        /// Recreated for each question in PlaceButtons and disposed in DisposeOfChoices; when it
        /// fires it makes the highlighted check box flash.
        /// </summary>
        private IActivityTimer _checkBoxTimer;
        /// <summary>
        /// Word audio keyed by the exact TargetWord string; _definitions below uses the same keys
        /// for the definition audio.
        /// </summary>
        private Dictionary<string, IAudio> _words;
        private Dictionary<string, IAudio> _definitions;
        /// <summary>
        /// Per lowercased word, how many times a cue point has named it in the current definition
        /// reading, so repeated words highlight their next occurrence.
        /// </summary>
        private Dictionary<string, int> _wordIndex;

        private IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
        private IAudioSyncHighlighter _highlighter;

        /// <summary>
        /// Loads the shared VocabDash media before anything else and hooks keyboard movement only
        /// on non-touch devices, so Keyboard stays unset on touch screens and every later use of it
        /// is guarded by the same check.
        /// </summary>
        public VocabularioDeLecturaPractica(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory,
            IKeyboard keyboard, ICameras cameras, IAudioSyncHighlighterFactory audioSyncHighlighterFactory)
            : base(dependencies, progressDotsFactory, keyboard, cameras) {
            _scoring = new Dictionary<string, bool>();
            _buttonPlacedList = new List<Point> {
                new Point(144, 190),
                new Point(144, 350),
                new Point(442, 190),
                new Point(442, 350)
            };
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("VocabDash"));
            ProgressDotsFactory = progressDotsFactory;
            if (!Application.IsTouchScreen) {
                Keyboard = keyboard;
                Keyboard.InputChanged += MovementKeyPressed;
            }
            _progressDotList = new List<ProgressDotStatus>();
            _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
        }

        /// <summary>
        /// The activity's question count is the dataset's word count; _initialActivityLength keeps
        /// that value after review words raise NumOfQuestions.
        /// </summary>
        protected override void Init() {
            _data = new VocabularioDeLecturaPracticaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            NumOfQuestions = _data.WordInfo.Count;
            _initialActivityLength = _data.WordInfo.Count;
        }

        /// <summary>
        /// Overrides the base state 3. Interaction 0 waits for a new progress bar to download when
        /// a review was just added. Interaction 1 restores the dots, restarts the runner and input
        /// and routes to the tutorial or the run state, and interaction 2 jumps to RunState2.
        /// </summary>
        public override void Run_State3() {
            var questionGameObject = GameObject.FindWithTag("Question");
            QuestionScript questionScript = null;
            if (questionGameObject != null) {
                questionScript = (QuestionScript)questionGameObject.GetComponent(typeof(QuestionScript));
            }
            switch (StateManager.Interaction) {
                case 0:
                    // Same test as CheckIfNeedsToBeReview, so the wait only happens when that
                    // method has just replaced ProgressBar. TimesThru - 1 is the question just
                    // answered, so review questions themselves never add another review.
                    if (_needsToBeReviewed && TimesThru - 1 < _initialActivityLength) {
                        StateManager.WaitFor(ProgressBar.Download());
                        return;
                    }

                    break;
                case 1:
                    if (_needsToBeReviewed && TimesThru - 1 < _initialActivityLength) {
                        _needsToBeReviewed = false;
                        // The replacement bar starts blank, so every stored status is written back
                        // by index. For example, statuses Correct, WrongAfterTwoMistakes go to
                        // dots 0 and 1, and the appended review word's dot stays unset.
                        ProgressBar.Initialize();
                        for (var i = 0; i < _progressDotList.Count; i++) {
                            ProgressBar.SetStatus(_progressDotList[i], i);
                        }
                        SetProgressBarLocation();
                    }
                    MySpawner.NumOfQuestions = NumOfQuestions;
                    MyRunner.SetActive(true);
                    if (!Application.IsTouchScreen) {
                        Keyboard.Enable();
                    } else {
                        Imagine.Interface.Static.UserInput.Enable();
                    }
                    TimeOutManager.Stop();
                    // The pickup label shows the previous word, WordInfo[TimesThru - 1], so it is
                    // skipped before the first question when that index would be -1.
                    if (TimesThru != 0) {
                        SetVocabPickUpText();
                    }
                    MySpawner._needTime = true;
                    SplashScreen.Visible = false;
                    FruitCounter.Visible = true;
                    if (questionScript != null) {
                        questionScript.needOpen = true;
                    }
                    // In the early rounds the tutorial runs once, until Run2_State sets
                    // GaveRunInstruction. After that, and in every later round from the first
                    // question on, the question screen slides off with sound before moving on.
                    if (TimesThrough <= 4) {
                        if (!GaveRunInstruction) {
                            StateManager.GoToState(TutorialState);
                            return;
                        }
                        StateManager.WaitFor(AudioManager.PlaySfx(ScreenSfx), QuestionBg.MoveTo(new Point(0,-600), 1000, EaseType.ExpoIn), AudioManager.PlaySfx(DoorSfx));
                        return;
                    }
                    // Later rounds skip the tutorial and set the fruit counter layout that
                    // Tutorial_State otherwise sets.
                    FruitCounter.Location = new Point(10, 5);
                    FruitCnt.FontSize = 28;
                    FruitCnt.Location = new Point(87, 15);
                    FruitCnt.SetColor(Colors.Orange);
                    if (TimesThru != 0) {
                        StateManager.WaitFor(AudioManager.PlaySfx(ScreenSfx), QuestionBg.MoveTo(new Point(0, -600), 1000, EaseType.ExpoIn), AudioManager.PlaySfx(DoorSfx));
                        return;
                    }
                    break;
                case 2:
                    StateManager.GoToState(RunState2);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [StateAttribute(TutorialState)]
        public void Tutorial_State() {
            var interaction = StateManager.Interaction;
            switch (interaction) {
                case 0:
                    _isInTutorial = true;
                    FruitCounter.Location = new Point(10, 5);
                    FruitCnt.FontSize = 28;
                    FruitCnt.Location = new Point(87, 15);
                    FruitCnt.SetColor(Colors.Orange);
                    // The half-second wait comes first and input is switched off, so nothing
                    // started before the tutorial can advance it during its intro.
                    StateManager.WaitFor(Delay(500));
                    DisableUserInput();
                    AudioManager.InterruptAllAudio();
                    break;
                case 1:
                    EnableUserInput(SetTimeout);
                    // InstructAudios[1] to [3] are the touch or keyboard variants picked in
                    // SetUpInstructs, in the same left, right, up order as the arrows.
                    if (_tutorialTimesThrough == 0) {
                        ArrowL.Visible = true;
                        ArrowL.StartBlinking();
                        StateManager.WaitFor(AudioManager.PlayInstruction(InstructAudios[1]));
                    } else {
                        if (_tutorialTimesThrough == 1) {
                            ArrowR.Visible = true;
                            ArrowR.StartBlinking();
                            ArrowL.StopBlinking();
                            ArrowL.Visible = false;
                            StateManager.WaitFor(AudioManager.PlayInstruction(InstructAudios[2]));
                        } else {
                            if (_tutorialTimesThrough == 2) {
                                ArrowU.Visible = true;
                                ArrowU.StartBlinking();
                                ArrowR.StopBlinking();
                                ArrowR.Visible = false;
                                ArrowL.StopBlinking();
                                ArrowL.Visible = false;
                                StateManager.WaitFor(AudioManager.PlayInstruction(InstructAudios[3]));
                            }
                        }
                    }
                    break;
                case 2:
                    // Only reached with a counter above 2 when the up step was completed; on
                    // earlier passes interactions 2 and 3 do nothing.
                    if (_tutorialTimesThrough > 2) {
                        ArrowU.StopBlinking();
                        ArrowU.Visible = false;
                        ArrowL.StopBlinking();
                        ArrowL.Visible = false;
                        ArrowR.StopBlinking();
                        ArrowR.Visible = false;
                        NavBar.DisableButton(NavBarButton.Instructions);
                        NavBar.LegacyShow(false);
                        StateManager.WaitFor(AudioManager.PlayInstruction(InstructAudios[4]));
                    }
                    break;
                case 3:
                    if (_tutorialTimesThrough > 2) {
                        StateManager.WaitFor(Delay(500));
                    }
                    break;
                case 4:
                    // When the step is not finished, input is re-enabled and the state waits for
                    // the requested move, which restarts this state through
                    // StateManager.GoToState(TutorialState).
                    if (_tutorialTimesThrough > 2) {
                        StateManager.GoToState(RunState2);
                    } else {
                        EnableUserInput(SetTimeout);
                        NavBar.LegacyShow(false);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [StateAttribute(RunState2)]
        public void Run2_State() {
            var questionGameObject = GameObject.FindWithTag("Question");
            QuestionScript questionScript = null;
            if (questionGameObject != null) {
                questionScript = (QuestionScript)questionGameObject.GetComponent(typeof(QuestionScript));
            }
            switch (StateManager.Interaction) {
                case 0:
                    _isInTutorial = false;
                    if (questionScript != null) {
                        questionScript.DetroyMe();
                    }
                    GaveRunInstruction = true;
                    break;
                case 1:
                    if (!GaveCountdown) {
                        // CountdownGraphics holds only Three, Two and One, so the fourth pass
                        // (CountdownCount 3) plays BeepGo without touching a graphic and without
                        // waiting. That pass raises the count to 4 and ends the loop.
                        if (CountdownCount < 3) {
                            CountdownGraphics[CountdownCount].Location = new Point(400 - CountdownGraphics[CountdownCount].Width / 2, 100);
                        }
                        var sfx = CountdownCount < 3 ? Beep : BeepGo;
                        if (CountdownCount < 3) {
                            StateManager.WaitFor(AudioManager.PlaySfx(sfx));
                        } else {
                            AudioManager.PlaySfx(sfx);
                        }
                        CountdownCount++;
                        if (CountdownCount >= 4) {
                            GaveCountdown = true;
                        }
                    }
                    break;
                case 2:
                    // Hides the graphic just shown, for example index 0 after "Three" raised the
                    // count to 1. It is skipped after the final BeepGo pass, where the count is 4
                    // and there is no graphic.
                    if (CountdownCount < 4) {
                        CountdownGraphics[CountdownCount - 1].Visible = false;
                    }
                    if (!GaveCountdown) {
                        StateManager.GoToInteraction(1);
                    }
                    break;
                case 3:
                    // The background song starts looping once, at volume 0.6, on the first run;
                    // every later run resumes it.
                    if (!PlayingBgSong) {
                        AudioManager.PlaySfx(BackgroundSong, 0.6f, true);
                        PlayingBgSong = true;
                    } else {
                        AudioManager.ResumeSfx(BackgroundSong);
                    }
                    MySpawner._startGame = true;
                    MyPlayer._answeringQuestion = false;

                    if (!Paused) {
                        MyTimer += Time.deltaTime;
                    }

                    // The timer bar drains BarDropRate units per second scaled by frame time. It
                    // is floored at .1 so it never reaches or passes zero, and it does not drain
                    // in the round before the first question.
                    if (TimesThru != 0) {
                        TimerBar.Height = TimerBar.Height - BarDropRate * Time.deltaTime;
                        if (TimerBar.Height <= 0) {
                            TimerBar.Height = .1;
                        }
                    }
                    if (MyPlayer._needPickUp) {
                        AudioManager.PlaySfx(GrabbedFruitAudio, 1f);
                        MyPlayer._needPickUp = false;
                    }
                    if (MyPlayer._needVocab) {
                        AudioManager.PlaySfx(GrabbedVocabAudio, 1f);
                        MyPlayer._needVocab = false;
                    }
                    if (MyPlayer._areHit) {
                        AudioManager.PlaySfx(HitObjectAudio, 1f);
                        if (!MyPlayer._isFlashing) {
                            MyPlayer._isFlashing = true;
                        }
                        int tempFruitCnt;
                        // The on-screen count is parsed instead of reading MyPlayer._fruit, and a
                        // fruit is lost only when it shows more than zero. A failed parse leaves
                        // 0, so no fruit is lost.
                        int.TryParse(FruitCnt.GetText(), out tempFruitCnt);
                        if (tempFruitCnt > 0) {
                            MyPlayer.LoseFruit();
                        }
                        MyPlayer._areHit = false;
                    }
                    FruitCnt.SetText(MyPlayer._fruit.ToString());
                    // Moves a three-digit count left, for example from 87 to 70, so it stays
                    // inside the counter graphic.
                    if (FruitCnt.GetText().Length > 2) {
                        FruitCnt.Location = new Point(70, 15);
                    }
                    // MyTimer is incrementing with each frame
                    if (MyTimer < RunTime) {
                        StateManager.RepeatInteraction();
                        break;
                    }
                    break;
                case 4:
                    // Repeats the sound and fruit bookkeeping of interaction 3, because this
                    // interaction also runs every frame until the question is reached.
                    if (MyPlayer._needPickUp) {
                        AudioManager.PlaySfx(GrabbedFruitAudio, 1f);
                        MyPlayer._needPickUp = false;
                    }
                    if (MyPlayer._needVocab) {
                        AudioManager.PlaySfx(GrabbedVocabAudio, 1f);
                        MyPlayer._needVocab = false;
                    }
                    if (MyPlayer._areHit) {
                        AudioManager.PlaySfx(HitObjectAudio, 1f);
                        if (!MyPlayer._isFlashing) {
                            MyPlayer._isFlashing = true;
                        }
                        int tempFruitCnt;
                        int.TryParse(FruitCnt.GetText(), out tempFruitCnt);
                        if (tempFruitCnt > 0) {
                            MyPlayer.LoseFruit();
                        }
                        MyPlayer._areHit = false;
                    }
                    FruitCnt.SetText(MyPlayer._fruit.ToString());
                    if (FruitCnt.GetText().Length > 2) {
                        FruitCnt.Location = new Point(70, 15);
                    }
                    // Once the player grabs the question pickup, input and spawning stop and the
                    // timer resets. Control goes to the question state 2 while questions remain,
                    // or to state 5 when TimesThru has reached NumOfQuestions.
                    if (MyPlayer._answeringQuestion) {
                        if (!Application.IsTouchScreen) {
                            Keyboard.Disable();
                        }
                        TimerBar.Height = .1;
                        MySpawner._startGame = false;
                        if (TimesThru < NumOfQuestions) {
                            QuestionBg.Visible = true;
                            FruitCounter.Visible = false;
                        }
                        MyTimer = 0;
                        StateManager.GoToState(TimesThru < NumOfQuestions ? 2 : 5);
                        break;
                    }
                    if (TimesThru != 0) {
                        TimerBar.Height = TimerBar.Height - (BarDropRate) * Time.deltaTime;
                        if (TimerBar.Height <= 0) {
                            TimerBar.Height = .1;
                        }
                    }
                    StateManager.RepeatInteraction();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Highlights the target word while its audio plays, and resets the cue-point counters when
        /// a definition starts. TimesIncorrect above 1 also matches the previous word, since the
        /// handlers use TimesThru - 1 for the word once it has been missed twice.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e) {
            // The TimesThru < NumOfQuestions guard keeps the WordInfo lookup in range once the
            // last question has been counted.
            if ((TimesThru < NumOfQuestions && _data.WordInfo[TimesThru].TargetWord != null && e.Audio == _words[_data.WordInfo[TimesThru].TargetWord])
                || (TimesThru > 0 && TimesIncorrect > 1 && _data.WordInfo[TimesThru - 1].TargetWord != null && e.Audio == _words[_data.WordInfo[TimesThru - 1].TargetWord])) {
                _targetWord.Highlight();
            }

            if ((TimesThru < NumOfQuestions && _data.WordInfo[TimesThru].TargetWord != null && e.Audio == _definitions[_data.WordInfo[TimesThru].TargetWord])
                || (TimesThru > 0 && TimesIncorrect > 1 && _data.WordInfo[TimesThru - 1].TargetWord != null && e.Audio == _definitions[_data.WordInfo[TimesThru - 1].TargetWord])) {
                _highlightIndex = 0;
                _wordIndex.Clear();
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        /// <summary>
        /// Mirrors AudioManager_AudioStarted. It unhighlights the word or the definition text for
        /// the same matches, and it resets the highlighter's cue position after every stopped
        /// audio.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e) {
            if ((TimesThru < NumOfQuestions && _data.WordInfo[TimesThru].TargetWord != null && e.Audio == _words[_data.WordInfo[TimesThru].TargetWord])
                || (TimesThru > 0 && TimesIncorrect > 1 && _data.WordInfo[TimesThru - 1].TargetWord != null && e.Audio == _words[_data.WordInfo[TimesThru - 1].TargetWord])) {
                _targetWord.Unhighlight();
            }

            if ((TimesThru < NumOfQuestions && _data.WordInfo[TimesThru].TargetWord != null && e.Audio == _definitions[_data.WordInfo[TimesThru].TargetWord])
                || (TimesThru > 0 && TimesIncorrect > 1 && _data.WordInfo[TimesThru - 1].TargetWord != null && e.Audio == _definitions[_data.WordInfo[TimesThru - 1].TargetWord])) {
                CurrentQues.UnHighlightAllText();
            }
            if (_highlighter != null) {
                _highlighter.ResetCuePointIndex();
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        /// <summary>
        /// The order of this list fixes the InstructAudios indices used elsewhere: 0 splash, 1 to 3
        /// tutorial moves, 4 tutorial end, 5 question lead-in, 6 QuestionInstruct, 7 and 8 the
        /// first and second incorrect messages, and 9 the let's-go prompt.
        /// </summary>
        protected override IAudio[] SetUpInstructs() {
            _correctSfx = InitializeAudio("correctSfx", AudioType.InstructFemale, showCaptionInViewer: true);
            _incorrectSfx = InitializeAudio("incorrectSfx", AudioType.InstructFemale, showCaptionInViewer: true);
            var audios = new List<IAudio> {
                InitializeAudio("Instruct1", AudioType.Vo, showCaptionInViewer: true),
                Application.IsTouchScreen
                    ? InitializeAudio("Instruct11", showCaptionInViewer: true)
                    : InitializeAudio("Instruct2", showCaptionInViewer: true),
                Application.IsTouchScreen
                    ? InitializeAudio("Instruct12", showCaptionInViewer: true)
                    : InitializeAudio("Instruct3", showCaptionInViewer: true),
                Application.IsTouchScreen
                    ? InitializeAudio("Instruct13", showCaptionInViewer: true)
                    : InitializeAudio("Instruct4", showCaptionInViewer: true),
                InitializeAudio("Instruct5", showCaptionInViewer: true),
                InitializeAudio("Instruct6", showCaptionInViewer: true),
                InitializeAudio("Instruct7", showCaptionInViewer: true),
                InitializeAudio("Instruct8", showCaptionInViewer: true),
                InitializeAudio("Instruct9", showCaptionInViewer: true),
                InitializeAudio("Instruct10", AudioType.Vo, showCaptionInViewer: true)
            };
            return audios.ToArray();
        }

        /// <summary>
        /// Loads one audio per distinct target word into _words and returns an empty array, so the
        /// base class gets no word audio of its own. A word repeated in the data, including a
        /// review copy appended later, reuses the same entry.
        /// </summary>
        protected override IAudio[] SetUpWords() {
            _words = new Dictionary<string, IAudio>();
            foreach (var word in _data.WordInfo) {
                if (!_words.ContainsKey(word.TargetWord)) {
                    // word.TargetWord needs to be letters only or it will try to find files that can't be found
                    var fileName = word.TargetWord.RemoveSpaces();
                    _words.Add(word.TargetWord, InitializeAudio(fileName + "_audio", AudioType.Vo, showCaptionInViewer: true));
                }
            }
            return new IAudio[0];
        }
        /// <summary>
        /// Builds the definition audio map the same way as SetUpWords and picks InstructAudios[6]
        /// as QuestionInstruct. InstructAudios must already be filled by SetUpInstructs.
        /// </summary>
        protected override IAudio[] SetUpPrompts() {
            _wordIndex = new Dictionary<string, int>();
            _definitions = new Dictionary<string, IAudio>();
            
            foreach (var word in _data.WordInfo) {
                if (!_definitions.ContainsKey(word.TargetWord)) {
                    // word.TargetWord needs to be letters only or it will try to find files that can't be found
                    var fileName = word.TargetWord.RemoveSpaces();
                    // File names drop the spaces, for example a TargetWord "ice cream" loads
                    // "icecream_definition", while the map key keeps the original text.
                    var audio = InitializeAudio(fileName + "_definition", AudioType.Vo, showCaptionInViewer: true);
                    _definitions.Add(word.TargetWord, audio);
                }
            }
            QuestionInstruct = InstructAudios[6];
            return new IAudio[0];
        }

        /// <summary>
        /// Stops any instruction or sequence still playing so the correct sound is heard at once.
        /// It also stops the check-box flashing and hides the nav bar.
        /// </summary>
        protected override void PlayCorrectAudioInstruction() {
            AudioManager.InterruptAudio();
            AudioManager.InterruptAudioSequence();
            AudioManager.PlaySfx(_correctSfx);
            CheckBox.StopFlashing();
            NavBar.DisableButton(NavBarButton.Instructions);
            NavBar.LegacyShow(false);
        }

        /// <summary>
        /// Besides the feedback audio, it marks the word for review and stops the check-box timer
        /// so the box does not start flashing again after the wrong answer.
        /// </summary>
        protected override void PlayFirstIncorrectAudio() {
            AudioManager.Play(new AudioSequence(_incorrectSfx, InstructAudios[7]));
            AudioManager.SetLastInstruction(QuestionInstruct);
            _needsToBeReviewed = true;
            CheckBox.StopFlashing();
            if (_checkBoxTimer != null) {
                _checkBoxTimer.Stop();
            }
        }

        /// <summary>
        /// Same as the first incorrect case with the second message, which also becomes the
        /// repeatable last instruction in place of QuestionInstruct.
        /// </summary>
        protected override void PlaySecondIncorrectAudio() {
            AudioManager.Play(new AudioSequence(_incorrectSfx, InstructAudios[8]));
            AudioManager.SetLastInstruction(InstructAudios[8]);
            _needsToBeReviewed = true;
            CheckBox.StopFlashing();
            if (_checkBoxTimer != null) {
                _checkBoxTimer.Stop();
            }
        }

        protected override void PlaySplashScreenAudio() {
            StateManager.WaitFor(AudioManager.Play(InstructAudios[0]));
        }

        /// <summary>
        /// On the first attempt only (TimesIncorrect 0), a new highlighter is made for this
        /// question's definition audio and text, and the definition is read before
        /// QuestionInstruct. Retries only reset the repeatable instruction.
        /// </summary>
        protected override void PlayAnotherQuestionInstructionAudio() {
            if (TimesIncorrect == 0) {
                var currentDefinitionAudio = _definitions[_data.WordInfo[TimesThru].TargetWord];
                _highlighter = _audioSyncHighlighterFactory.Create(currentDefinitionAudio, CurrentQues);
                _highlighter.ResetCuePointIndex();
                AudioManager.PlayInstruction(new AudioSequence(currentDefinitionAudio, QuestionInstruct));
            }
            AudioManager.SetLastInstruction(QuestionInstruct);
        }

        protected override void SetLastInstructionAsQuestion() {
            // Replays the current word only on a fresh question after the first; TimesIncorrect 0
            // keeps it from repeating during retries.
            if (TimesThru > 0 && TimesIncorrect == 0) {
                StateManager.WaitFor(AudioManager.PlayInstruction(_words[_data.WordInfo[TimesThru].TargetWord]));
            }
            AudioManager.SetLastInstruction(QuestionInstruct);
        }

        protected override void PlayQuestionInstructionAudio() {
            StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(InstructAudios[5], _words[_data.WordInfo[TimesThru].TargetWord])));
        }

        protected override void PlayClickWordInstructionAudio() {
        }

        /// <summary>
        /// Flashes the Go button for exactly as long as InstructAudios[9] plays.
        /// </summary>
        protected override void SetUpLetsGoAudio() {
            InstructAudios[9].Started += (sender, args) => NavBar.StartFlashing(NavBarButton.Go);
            InstructAudios[9].Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.Go);
        }

        protected override void PlayLetsGoAudio() {
            StateManager.WaitFor(AudioManager.PlayInstruction(InstructAudios[9]));
        }

        protected override void AddOrangeBoosterBitsToThisActivity() {
        }

        protected override void AddBoosterBitsToThisActivity(BoosterBitColor color) {
        }

        protected override void SetProgressBarLocation() {
            ProgressBar.CenterOnScreenAtY(580);
        }

        protected override void SetChoiceText() {
            _choiceGraphic.Visible = false;
        }

        /// <summary>
        /// Returns only the three number graphics, in Three, Two, One order; Run2_State uses the
        /// fourth countdown step for the go beep alone.
        /// </summary>
        protected override IGraphic[] SetUpCountdown() {
            var countdownGraphics = new IGraphic[3];

            for (var i = 0; i < countdownGraphics.Length; i++) {
                switch (i) {
                    case 0:
                        countdownGraphics[i] = InitializeGraphic("Three");
                        break;
                    case 1:
                        countdownGraphics[i] = InitializeGraphic("Two");
                        break;
                    case 2:
                        countdownGraphics[i] = InitializeGraphic("One");
                        break;
                }
            }

            return countdownGraphics;
        }

        /// <summary>
        /// Called after an answer. A flagged first-pass word is copied to the end of WordInfo, so
        /// it is asked again after the remaining words, and the progress bar is replaced with one
        /// dot more.
        /// </summary>
        protected override void CheckIfNeedsToBeReview() {
            if (_needsToBeReviewed && TimesThru - 1 < _initialActivityLength) {
                NumOfQuestions++;

                // Do not have to go all the way back to the start
                _data.WordInfo.Add(_data.WordInfo[TimesThru - 1]);

                // Wipe all the states of the progress dots and add a new dot
                // Destroy the old one
                ProgressBar.Dispose();
                ProgressBar = ProgressDotsFactory.Create(NumOfQuestions, 3);
            }
            // Allow 5 more seconds since they are 'reviewing'
            if (TimesThru > _initialActivityLength) {
                MySpawner.ShouldFruitAndVocabBeSpawned = false;
                RunTime = 5;
                if (MySpawner._runTime == 15) {
                    BarDropRate = 36;
                } else if (MySpawner._runTime == 10) {
                    BarDropRate = 24;
                } else {
                    BarDropRate = 12;
                }
                MySpawner._runTime = 5;
            } else {
                MySpawner.ShouldFruitAndVocabBeSpawned = true;
            }
        }

        /// <summary>
        /// Labels the vocabulary pickup with the word just answered. Words longer than 13
        /// characters use the smaller font, for example 29 instead of 39 for a 14-letter word.
        /// </summary>
        protected override void SetVocabPickUpText() {
            var vocabPickUp = MySpawner._vocabPickUp.transform.GetChild(0).GetComponent<TextMesh>();
            vocabPickUp.text = _data.WordInfo[TimesThru - 1].TargetWord;
            if (vocabPickUp.text.Length > 13) {
                vocabPickUp.fontSize = 29;
            } else {
                vocabPickUp.fontSize = 39;
            }
            vocabPickUp.alignment = TextAlignment.Center;
            vocabPickUp.anchor = TextAnchor.UpperCenter;
            var tempZ = vocabPickUp.transform.localPosition.z;
            // Moving the text up a little
            vocabPickUp.transform.localPosition = new Vector3(0f, .35f, tempZ);
        }

        protected override void SetSkillDataToSend() {
            SetMasteryScoresData(_scoring);
        }

        /// <summary>
        /// Turns the answer result into a progress-dot status: 1 of 1 correct, 1 of 2 correct after
        /// one mistake, 0 of 2 wrong after two. Any other pair adds no dot, which would shift later
        /// dots when they are replayed.
        /// </summary>
        protected override void SetSkillData(int numCorrect, int numPossible) {
            if (numCorrect == 1 && numPossible == 1) {
                _progressDotList.Add(ProgressDotStatus.Correct);
            } else {
                if (numCorrect == 1 && numPossible == 2) {
                    _progressDotList.Add(ProgressDotStatus.CorrectAfterOneMistake);
                } else {
                    if (numCorrect == 0 && numPossible == 2) {
                        _progressDotList.Add(ProgressDotStatus.WrongAfterTwoMistakes);
                    }
                }
            }

            // Only first-pass questions count toward mastery; TimesThru has already advanced, so
            // TimesThru - 1 is the answered word and review copies are excluded.
            if (TimesThru < _initialActivityLength + 1) {
                var correct = numCorrect == 1 && numPossible == 1;
                var skill = _data.WordInfo[TimesThru - 1].Skill;
                bool prior;
                // A skill stays true only while every word for it was right the first time. For
                // example, a first word right gives true, and a second word wrong gives false,
                // which no later answer can undo.
                _scoring[skill] = (!_scoring.TryGetValue(skill, out prior) || prior) && correct;
            }
        }

        protected override void AddChoiceOrder() {
        }

        protected override void GrayChoiceText() {
            _choiceGraphic.Gray();
            var parent = _choiceGraphic.ParentSprite as IGraphic;
            if (parent != null) {
                parent.Unhighlight();
            }
        }

        /// <summary>
        /// Lays out the question screen for the current TimesThru. SetUpChoices must have run
        /// first, because this uses _targetWord, _questionRectangleToClickOn and _choiceGraphics.
        /// </summary>
        protected override void PlaceButtons() {
            _buttonPlacedList.Shuffle(RandomFactory);
            CheckBox.Location = new Point(370, 440);

            CurrentQues.Width = 500;
            CurrentQues.LineSpacing = .8f;
            _questionRectangleToClickOn.Width = 500;
            _questionRectangleToClickOn.Height = 60;
            CurrentQues.Location = new Point(150, 125);

            _targetWord.CenterRegPoint();
            _targetWord.Center();
            _targetWord.Location = new Point(400, 105);
            _targetWord.WordWrap = false;

            _checkBoxTimer = InitializeActivityTimer(2000, ActivityTimerEventHandler, false);

            for (var i = 0; i < ChoiceButtons.Length; i++) {
                ChoiceButtons[i].Height = ChoiceButtons[i].NaturalHeight;
                ChoiceButtons[i].Width = ChoiceButtons[i].NaturalWidth;
                ChoiceButtons[i].HighlightSprite.Height = ChoiceButtons[i].HighlightSprite.NaturalHeight;
                ChoiceButtons[i].HighlightSprite.Width = ChoiceButtons[i].HighlightSprite.NaturalWidth;
                ChoiceButtons[i].GraySprite.Height = ChoiceButtons[i].GraySprite.NaturalHeight;
                ChoiceButtons[i].GraySprite.Width = ChoiceButtons[i].GraySprite.NaturalWidth;
                // Positions come from the shuffled list, so the correct button, always index 0, is
                // placed at a random grid spot.
                ChoiceButtons[i].Location = _buttonPlacedList[i];
                ChoiceButtons[i].HighlightSprite.Location = new Point(-5, -5);
            }

            for (var i = 0; i < _data.WordInfo[TimesThru].GraphicList.Count; i++) {
                var tmpGraphicToPositionCenter = _choiceGraphics[i];
                tmpGraphicToPositionCenter.Width = tmpGraphicToPositionCenter.NaturalWidth;
                tmpGraphicToPositionCenter.Height = tmpGraphicToPositionCenter.NaturalHeight;
                // Every picture is placed at the center of ChoiceButtons[2]'s size, which assumes
                // all buttons share one size.
                tmpGraphicToPositionCenter.Location = new Point(ChoiceButtons[2].Width / 2, ChoiceButtons[2].Height / 2);
                tmpGraphicToPositionCenter.RegPoint = new Point(73, 51);
            }
        }

        /// <summary>
        /// Fires two seconds after the timer's last start; the box flashes only if a choice is
        /// still selected, which keeps the check box highlighted.
        /// </summary>
        private void ActivityTimerEventHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs) {
            if (CheckBox.IsHighlighted) {
                CheckBox.StartFlashing();
            }
        }

        /// <summary>
        /// Grays every picture but the correct one and sets the correct button flashing while
        /// unhighlighting the rest. The button pass repeats for each wrong picture with the same
        /// result.
        /// </summary>
        protected override void GrayWrongTexts() {
            foreach (var tmpGraphic in _choiceGraphics) {
                if (tmpGraphic != _correctGraphic) {
                    tmpGraphic.Gray();
                    foreach (var currentButton in ChoiceButtons) {
                        if (currentButton == CorrectChoice) {
                            currentButton.StartFlashing();
                        }
                        else {
                            currentButton.Unhighlight();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases the per-question objects made in SetUpChoices and PlaceButtons; the timer is
        /// checked for null because PlaceButtons may not have created it yet.
        /// </summary>
        protected override void DisposeOfChoices() {
            foreach (var tmpText in _choiceGraphics) {
                tmpText.Dispose();
            }
            CurrentQues.Dispose();
            _targetWord.Dispose();
            if (_checkBoxTimer != null) {
                _checkBoxTimer.Dispose();
            }
            _questionRectangleToClickOn.Dispose();
        }

        /// <summary>
        /// Builds the question from WordInfo[TimesThru]: the target word, one picture per
        /// GraphicList entry in the matching button, and the definition with a tappable area over
        /// it. The first picture is the answer.
        /// </summary>
        protected override IText[] SetUpChoices() {
            _choiceGraphics = new IGraphic[4];
            _targetWord = InitializeText(_data.WordInfo[TimesThru].TargetWord, 30, QuestionBg);
            _targetWord.FontFamily = FontFamily.RobotoMedium;
            _targetWord.PressBegan += TargetWordOnPressBegan;
            _targetWord.Enable();
            for (var i = 0; i < _data.WordInfo[TimesThru].GraphicList.Count; i++) {
                // GraphicList must hold no more than four entries and no more than ChoiceButtons
                // has, or the index goes out of range.
                _choiceGraphics[i] = InitializeGraphic(_data.WordInfo[TimesThru].GraphicList[i], ChoiceButtons[i]);
            }
            CurrentQues = InitializeText(_data.WordInfo[TimesThru].Definition, 21, QuestionBg);
            CurrentQues.FontFamily = FontFamily.SourceSansProLight;
            _questionRectangleToClickOn = InitializeRectangleSprite(new Rect(0, 0, 500, 60.0), CurrentQues);
            _questionRectangleToClickOn.PressBegan += CurrentQuesOnPressBegan;
            _questionRectangleToClickOn.Enable();

            CorrectChoice = ChoiceButtons[0];
            _correctGraphic = _choiceGraphics[0];
            return new IText[0];
        }

        /// <summary>
        /// Selecting a button highlights only that one and keeps its last child as the chosen
        /// picture. It also restarts the two-second check-box timer unless the box is already
        /// flashing.
        /// </summary>
        protected override void PressedButton(object sender, PressEventArgs e) {
            var selected = (IGraphic)sender;
            selected.Highlight();
            CurrentChoice = selected;
            _choiceGraphic = (IGraphic)CurrentChoice.Children[CurrentChoice.Children.Count - 1];
            foreach (var button in ChoiceButtons) {
                if (button != selected) {
                    button.Unhighlight();
                }
            }
            if (CurrentChoice != null && !CheckBox.IsFlashing) {
                _checkBoxTimer.Stop();
                _checkBoxTimer.Start();
                CheckBox.Highlight();
                CheckBox.Enable();
            }
            if (CorrectChoice.IsFlashing) {
                CorrectChoice.StopFlashing();
            }
        }

        protected override void PressedRightAfterWrongs(object sender, PressEventArgs e) {
            PlayCorrectAudioInstruction();
            // Goes to state 4 at interaction 2, the handling used when the right button is pressed
            // after wrong answers.
            StateManager.GoToState(4, 2);
        }

        /// <summary>
        /// Keys are ignored while the player is already moving or jumping, so one move finishes
        /// before the next begins.
        /// </summary>
        protected override void MovementKeyPressed(object sender, InputArgs args) {
            var tempKeyCode = args.LastInput;
            if (!MyPlayer.IsMoving && !MyPlayer.IsJumping) {
                switch (tempKeyCode) {
                    case QuaviTix.KeyCode.RightArrow:
                    case QuaviTix.KeyCode.LeftArrow:
                    case QuaviTix.KeyCode.Space:
                    case QuaviTix.KeyCode.UpArrow:
                        MovementInputHandling(tempKeyCode);
                        break;
                }
            }
        }

        /// <summary>
        /// Left and right only count inside the player's _leftPos and _rightPos bounds. During the
        /// tutorial a move advances the step only when it is the step being taught, so out-of-order
        /// moves still move the player but leave the tutorial waiting.
        /// </summary>
        private void MovementInputHandling(QuaviTix.KeyCode inputFromKeyboard) {
            // Left
            if (inputFromKeyboard == QuaviTix.KeyCode.LeftArrow && MyPlayer.transform.position.x > MyPlayer._leftPos) {
                MyPlayer._lastKeyPressed = KeyCode.LeftArrow;
                MyPlayer.IsNewInput = true;
                if (_isInTutorial) {
                    if (_tutorialTimesThrough == 0) {
                        _tutorialTimesThrough++;
                        StateManager.GoToState(TutorialState);
                    }
                }
            }
            // Right
            else {
                if (inputFromKeyboard == QuaviTix.KeyCode.RightArrow &&
                    MyPlayer.transform.position.x < MyPlayer._rightPos) {
                    MyPlayer._lastKeyPressed = KeyCode.RightArrow;
                    MyPlayer.IsNewInput = true;
                    if (_isInTutorial) {
                        if (_tutorialTimesThrough == 1) {
                            _tutorialTimesThrough++;
                            StateManager.GoToState(TutorialState);
                        }
                    }
                } // Up/Space
                else {
                    // Space is treated as the up key, so both make the player jump.
                    if (inputFromKeyboard == QuaviTix.KeyCode.UpArrow || inputFromKeyboard == QuaviTix.KeyCode.Space) {
                        MyPlayer._lastKeyPressed = KeyCode.UpArrow;
                        MyPlayer.IsNewInput = true;
                        if (_isInTutorial) {
                            if (_tutorialTimesThrough == 2) {
                                _tutorialTimesThrough++;
                                StateManager.GoToState(TutorialState);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Touch version of the movement keys. A press that ends more than 10 units from StartPos
        /// counts as a swipe, its direction picks the move, and the tutorial advances by the same
        /// ordered rules as keyboard input.
        /// </summary>
        public override void PressEnded(Point pressPoint, ISprite sprite) {
            if (Application.IsTouchScreen && 
                !MyPlayer._answeringQuestion &&
                !MyPlayer.IsJumping &&
                !MyPlayer.IsMoving) {
                EndPos = pressPoint;
                if (MyPlayer._couldBeSwipe && StartPos.DistanceFrom(EndPos) > 10) {
                    MyPlayer._lastKeyPressed = (UnityEngine.KeyCode)GetMoveDirection(StartPos, EndPos);
                    if (MyPlayer._lastKeyPressed != KeyCode.DownArrow) {
                        MyPlayer.IsNewInput = true;
                        if (_isInTutorial) {
                            if (MyPlayer._lastKeyPressed == KeyCode.LeftArrow && _tutorialTimesThrough == 0) {
                                _tutorialTimesThrough++;
                                StateManager.GoToState(TutorialState);
                            } else {
                                if (MyPlayer._lastKeyPressed == KeyCode.RightArrow && _tutorialTimesThrough == 1) {
                                    _tutorialTimesThrough++;
                                    StateManager.GoToState(TutorialState);
                                }
                                else {
                                    if ((MyPlayer._lastKeyPressed == KeyCode.UpArrow ||
                                         MyPlayer._lastKeyPressed == KeyCode.Space) && _tutorialTimesThrough == 2) {
                                        _tutorialTimesThrough++;
                                        StateManager.GoToState(TutorialState);
                                    }
                                }
                            }
                        }
                    } else {
                        MyPlayer._couldBeSwipe = false;
                    }
                }
            }
        }

        /// <summary>
        /// Highlights the word named at each definition cue point, lowercasing both sides. Repeats
        /// are counted so that, for example, the second cue for "a" in "a cat and a dog" highlights
        /// the second "a".
        /// </summary>
        private void AudioOnCuePointReached(object sender, CuePointReachedEventArgs e) {
            CurrentQues.UnHighlightAllText();
            var wordAtCursor = e.Text.ToLower();
            var textOfCurrentQues = CurrentQues.GetText().ToLower(); 

            var highlightIndex = textOfCurrentQues.IndexOf(wordAtCursor, _highlightIndex, StringComparison.Ordinal);
            if (highlightIndex >= 0) {
                _highlightIndex = highlightIndex;
            }

            if (_wordIndex.ContainsKey(wordAtCursor)) {
                _wordIndex[wordAtCursor]++;
            } else {
                _wordIndex.Add(wordAtCursor, 1);
            }
            CurrentQues.HighlightText(wordAtCursor,
                occurrence: _wordIndex[wordAtCursor],
                ignoreCase: false);
        }

        /// <summary>
        /// After two misses TimesThru has already moved on, so the previous word's audio is played
        /// instead of the current one.
        /// </summary>
        private void TargetWordOnPressBegan(object sender, PressEventArgs pressEventArgs) {
            if (TimesIncorrect > 1) {
                AudioManager.Play(_words[_data.WordInfo[TimesThru - 1].TargetWord]);
            } else {
                AudioManager.Play(_words[_data.WordInfo[TimesThru].TargetWord]);
            }
        }

        /// <summary>
        /// Replays the definition from its first cue point. It uses the previous word after two
        /// misses, for the same reason as TargetWordOnPressBegan.
        /// </summary>
        private void CurrentQuesOnPressBegan(object sender, PressEventArgs pressEventArgs) {
            if (TimesIncorrect > 1) {
                _highlighter.ResetCuePointIndex();
                var tempAudio = _definitions[_data.WordInfo[TimesThru - 1].TargetWord];
                AudioManager.Play(tempAudio);
            } else {
                _highlighter.ResetCuePointIndex();
                var tempAudio = _definitions[_data.WordInfo[TimesThru].TargetWord];
                AudioManager.Play(tempAudio);
            }
        }
    }
}
