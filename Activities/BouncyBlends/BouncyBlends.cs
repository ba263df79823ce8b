/*
 * Runs a timed word-listening game: after an intro video and setup, each round plays a target word
 * and shows it with two distractors on three animated bouncer cards, and the player presses the
 * matching card before a per-word timer expires. A global timer bounds the whole session, and the
 * per-word time limit shrinks or grows through AdjustTime based on streaks of right or wrong
 * answers. States chain through StateManager.GoToState as Setup → NextWord → Start →
 * Correct/Incorrect/TimeOut → NextWord, until the global timer sets a flag that sends NextWord to
 * Finish. The nested Bouncer class owns each card's sprites and animations, and ScoreDisplay
 * tracks the running score against a saved high score. Per-skill percentage data and the high
 * score are saved when the game finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.BouncyBlends
{
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Everyone)]
    [ProductFeature(Product.Connect)]
    public class BouncyBlends : Activity
    {
        /// <summary>
        /// State identifiers used with the State attribute and StateManager.GoToState. Bouncer also
        /// reads Introduction (100) and Setup (200) as plain z-index values.
        /// </summary>
        protected const int Introduction = 100,
                            Setup = 200,
                            Start = 300,
                            Correct = 400,
                            Incorrect = 500,
                            TimeOut = 600,
                            NextWord = 700,
                            Finish = 900;

        private const int ActivityWidth = 800,
                          ActivityHeight = 600;
        /// <summary>
        /// Length of the session-wide game timer (90 * 1000 = 90000), passed to
        /// InitializeActivityTimer in SetupState.
        /// </summary>
        private const int MaxPlayTime = 90 * 1000;
        /// <summary>
        /// Response code recorded for a timeout. Incorrect answers instead record the distractor's
        /// index from FindIndex.
        /// </summary>
        private const int TimeoutScoreNumber = 6;

        private readonly BouncyBlendsData _activityData;
        private bool _timesUp;
        private int _currentTime;
        private IActivityTimer _gameTimer;
        /// <summary>
        /// Per-word timing rules, taken only from the first question. Start is the initial per-word
        /// limit, and Min, Max, Adjustment and AdjustmentFrequency drive AdjustTime.
        /// </summary>
        private readonly BouncyBlendsData.TimeData _timeData;
        private readonly Dictionary<string, string> _activitySpecific;

        private IGraphic _background;
        private IVideo _splashVideo;
        private IAudio _seeHowMany;
        private IAudio _tryToBeat;
        private IAudio _click;
        private readonly List<Bouncer> _bouncers = new List<Bouncer>();
        /// <summary>
        /// Artwork numbers for the three bouncers. They are shuffled once in SetupState, and the
        /// same order is reused in FinishState, so each bouncer keeps its number for its celebrate
        /// and cheer animations.
        /// </summary>
        private List<string> _bouncerNumbers = new List<string>() { "1", "2", "3" };
        private IAudio _buzzSfx;
        private Bouncer _selectedBouncer;
        private ScoreDisplay _scoreDisplay;
        private string _correctWord;
        private int _correctIndex;
        private IAudio _wordAudio;
        /// <summary>
        /// Starts at -1 so the first increment in SetupWords yields 0. On the first pass it indexes
        /// Questions; on later passes it indexes _roundWords.
        /// </summary>
        private int _questionNumber = -1;
        private readonly List<string> _correctWords = new List<string>();
        private readonly List<string> _incorrectWords = new List<string>();
        private readonly List<string> _roundWords = new List<string>();
        private IActivityTimer _timer;
        /// <summary>
        /// True until SetupWords has served the last question once. After that, words come from the
        /// replay rounds built from _correctWords and _incorrectWords.
        /// </summary>
        private bool _firstTimeThroughWords = true;
        private bool _setNewHighScore;
        private IAudio _timesUpAudio;
        private IAudio _newHighScore;
        private IAudio _letsGo;
        /// <summary>
        /// Toggled at the start of each replay round to switch between distractor pairs 0/1 and
        /// 2/3. Its first toggle makes it false, so the first replay round uses distractors 2 and
        /// 3.
        /// </summary>
        private bool _everyOther = true;
        private int _distractor1Number;
        private int _distractor2Number;
        /// <summary>
        /// Index into Questions of the word now on screen. It is used for distractor lookup, skill
        /// lookup and the question number recorded in scores.
        /// </summary>
        private int _actualQuestionNumber;
        /// <summary>
        /// Round counter recorded with each scored answer: 1 on the first pass, then incremented at
        /// the start of each replay round.
        /// </summary>
        private int _attemptNumber;

        private readonly Dictionary<string, ActivityPercentageData> _scoreResponses = new Dictionary<string, ActivityPercentageData>();
        /// <summary>
        /// Consecutive right and wrong answer streaks. AdjustTime resets each streak when the other
        /// one grows.
        /// </summary>
        private int _correctCount;
        private int _wrongCount;

        public BouncyBlends(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // Loads the dataset, seeds the per-word time limit from the first question's time
            // data, and falls back to an empty dictionary when ActivitySpecific is null, so the
            // HighScore lookup and the later write both work.
            _activityData = new BouncyBlendsDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _timeData = _activityData.Questions[0].TimeData;
            _currentTime = _timeData.Start;
            _activitySpecific = ActivitySpecific ?? new Dictionary<string, string>();
        }

        [State(Introduction)]
        public void Intro()
        {
            // Each state is split into steps selected by StateManager.Interaction. The default
            // case calls RepeatInteraction for any step number beyond the last case.
            switch (StateManager.Interaction)
            {
                case 0:
                    _splashVideo = InitializeVideo("Splash");
                    _background = InitializeGraphic("Background");
                    break;
                // Step 1 plays the splash video downloaded in step 0. WaitFor holds the state
                // until playback finishes, and only then does step 2 show the background and
                // dispose the video.
                case 1:
                    _splashVideo.Location = Point.Origin;
                    StateManager.WaitFor(_splashVideo.Play());
                    break;
                case 2:
                    _background.Location = Point.Origin;
                    _splashVideo.Dispose();
                    StateManager.GoToState(Setup);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Read-only access to the score display, the bouncer list and the index of the correct
        /// bouncer.
        /// </summary>
        protected ScoreDisplay test_ScoreBox
        {
            get { return _scoreDisplay; }
        }
        protected List<Bouncer> test_bouncers
        {
            get { return _bouncers; }
        }
        protected int test_correctindex
        {
            get{ return _correctIndex;}
        }

        [State(Setup)]
        public void SetupState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    string highscore;
                    int highScoreInt;
                    // A saved HighScore that parses as an int makes the high-score panel active
                    // with that value. A missing or unparsable value gives a high score of 0 with
                    // the panel hidden, so HighScoreActive is false.
                    if (!_activitySpecific.TryGetValue("HighScore", out highscore))
                    {
                        _scoreDisplay = new ScoreDisplay(MediaSet, Factory,0, false);
                    }
                    else
                    {
                        _scoreDisplay = int.TryParse(highscore, out highScoreInt) ? new ScoreDisplay(MediaSet, Factory, highScoreInt) : new ScoreDisplay(MediaSet, Factory,0, false);
                    }
                    StateManager.WaitFor(_scoreDisplay.Download());
                    // Shuffling before construction varies which artwork number lands in each of
                    // the three slots.
                    _bouncerNumbers.Shuffle(RandomFactory);
                    _bouncers.Add(new Bouncer(MediaSet, Factory, RandomFactory, _bouncerNumbers[0], OnBouncerPressed));
                    _bouncers.Add(new Bouncer(MediaSet, Factory, RandomFactory, _bouncerNumbers[1], OnBouncerPressed));
                    _bouncers.Add(new Bouncer(MediaSet, Factory, RandomFactory, _bouncerNumbers[2], OnBouncerPressed));
                    foreach (var bouncer in _bouncers)
                    {
                        // Every bouncer's media must finish downloading before step 1 lays them
                        // out.
                        StateManager.WaitFor(bouncer.Download());
                    }
                    break;
                case 1:
                    _scoreDisplay.Layout();
                    _scoreDisplay.Location = new Point(10, 10);
                    _bouncers.ForEach(x => x.Layout());
                    // Splits the width into equal parts: with 800 and three bouncers,
                    // bouncerCenter is 200. X positions start at 200 - 50 = 150 and step by 250,
                    // giving 150, 400 and 650, all at y 450.
                    int bouncerCenter = ActivityWidth / (_bouncers.Count + 1);
                    int distanceApart = 50;
                    int bouncerXLoc = bouncerCenter - distanceApart;
                    foreach (var bouncer in _bouncers)
                    {
                        // Moves the container's registration point to its horizontal center before
                        // Location is set, so each X value places the bouncer's center.
                        bouncer.Container.CenterRegPoint(true, false, false);
                        bouncer.Location = new Point(bouncerXLoc, 450);
                        bouncerXLoc += (bouncerCenter + distanceApart);
                    }
                    break;
                case 2:
                    StateManager.WaitFor(_scoreDisplay.FadeIn());
                    _bouncers.ForEach(x => { StateManager.WaitFor(x.FadeIn()); });
                
                    // Setup audio is created here, after the fades are queued. The step-3
                    // instructions and later states use these instances.
                    _seeHowMany = InitializeAudio("02_SeeHowManyBounce");
                    _tryToBeat = InitializeAudio("03_TryToBeatHighScore");
                    _click = InitializeAudio("04_click");
                    _newHighScore = InitializeAudio("NewHighScore", AudioType.Sfx);
                    _buzzSfx = InitializeAudio("Buzz", AudioType.Sfx);
                    break;
                case 3:
                    // With no saved high score, only the "see how many" prompt plays. Otherwise a
                    // two-part sequence plays, and the high-score panel is highlighted only while
                    // the "try to beat" clip is playing.
                    if (!_scoreDisplay.HighScoreActive)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_seeHowMany));
                    }
                    else
                    {
                        var sequence = new AudioSequence(new[] { _seeHowMany, _tryToBeat });
                        _tryToBeat.Started += (sender, args) =>
                            {
                                _scoreDisplay.HighlightHighScore();
                            };
                        _tryToBeat.Stopped += (sender, args) =>
                            {
                                _scoreDisplay.UnhighlightHighScore();
                            };
                        StateManager.WaitFor(AudioManager.PlayInstruction(sequence));
                    }
                    break;
                case 4:
                    // The pause handlers are attached only now, because before this point neither
                    // timer exists for them to pause or resume.
                    NavBar.PauseButtonPressed += NavBarOnPauseButtonPressed;
                    PauseScreen.ContinuePressed += PauseScreenOnContinuePressed;

                    // The session timer starts before the first word. When it fires,
                    // OutOfTimeEventHandler only sets _timesUp, so the current word still finishes
                    // before NextWord moves to Finish.
                    _gameTimer = InitializeActivityTimer(MaxPlayTime,OutOfTimeEventHandler);
                    _gameTimer.Start();

                    StateManager.GoToState(NextWord);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Start)]
        public void StartState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Loads audio for the word chosen by SetupWords in the preceding NextWord
                    // state.
                    _wordAudio = InitializeAudio(_correctWord, AudioType.Word);
                    // The click sound plays only before the very first question of the first pass.
                    // In every other case step 0 does nothing further.
                    if (_questionNumber == 0 && _firstTimeThroughWords)
                    {
                        StateManager.WaitFor(AudioManager.Play(_click));
                    }
                    else
                    {
                       break;
                    }

                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_wordAudio));
                    break;
                case 2:
                    // Each word gets a fresh timer whose length is the current adaptive limit.
                    // Either OnBouncerPressed or ActivityTimerEventHandler disposes it through
                    // StopTime.
                    _timer = InitializeActivityTimer(_currentTime, ActivityTimerEventHandler);
                    _timer.Start();
                    EnableUserInput(15 * 1000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        [State(Correct)]
        public void CorrectState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Score returns true only on the answer that first lifts the score above the
                    // starting high score. The new-high-score sound and highlight play then, but
                    // only when the high-score panel was active from the start.
                    if (Score())
                    {
                        // Remembered so FinishState saves the new high score, shows the panel and
                        // plays the cheer animations.
                        _setNewHighScore = true;
                        if (_scoreDisplay.HighScoreActive)
                        {
                            _newHighScore.Started += (sender, args) =>
                                {
                                    _scoreDisplay.HighlightHighScore();
                                };
                            _newHighScore.Stopped += (sender, args) =>
                                {
                                    _scoreDisplay.UnhighlightHighScore();
                                };
                            StateManager.WaitFor(AudioManager.Play(_newHighScore));
                        }
                    }

                    // Adjusting the time here means the next word's timer, created in StartState,
                    // uses the updated limit.
                    AdjustTime(true);
                    // Correct words go back into the next replay round after the incorrect ones.
                    _correctWords.Add(_correctWord);
                    // Plays a bounce animation on the correct card; step 1 resets that card before
                    // the next word.
                    StateManager.WaitFor(_bouncers[_correctIndex].Correct());
                    break;
                case 1:
                    _bouncers[_correctIndex].Reset();
                    StateManager.GoToState(NextWord);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Incorrect)]
        public void IncorrectState()
        {
            int responseNum;
            switch (StateManager.Interaction)
            {
                case 0:
                    
                    // Records which distractor was picked as its index in the question's
                    // distractor list. FindIndex gives -1 if the selected word is not among them.
                    responseNum = _activityData.Questions[_actualQuestionNumber].Distractors.FindIndex(x => x == _selectedBouncer.Word);
                    Score(false, responseNum);
                    AdjustTime(false);
                    // Stores the target word, not the pressed one, so the missed word is asked
                    // again first in the next replay round.
                    _incorrectWords.Add(_correctWord);
                    StateManager.WaitFor(_selectedBouncer.Incorrect());
                    break;
                case 1:
                    // After the wrong card's sad animation, the correct card is revealed and its
                    // word is replayed before the pause.
                    StateManager.WaitFor(_bouncers[_correctIndex].Reveal());
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_wordAudio));
                    break;
                case 3:
                    StateManager.WaitFor(Delay(Incorrect));
                    break;
                case 4:
                    _bouncers[_correctIndex].Reset();
                    // Both the wrong card and the revealed correct card are reset, because both
                    // were highlighted or grayed.
                    _selectedBouncer.Reset();
                    StateManager.GoToState(NextWord);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(TimeOut)]
        public void TimeOutState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // A timeout counts as a wrong answer for scoring, time adjustment and replay
                    // order, with TimeoutScoreNumber as its response.
                    Score(false, TimeoutScoreNumber);
                    AdjustTime(false);
                    _incorrectWords.Add(_correctWord);
                    break;
                case 1:
                    // The buzz and a 1000 delay are awaited together before the correct card is
                    // revealed.
                    StateManager.WaitFor(AudioManager.PlaySfx(_buzzSfx));
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 2:
                    StateManager.WaitFor(_bouncers[_correctIndex].Reveal());
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_wordAudio));
                    break;
                case 4:
                    StateManager.WaitFor(Delay(Incorrect));
                    break;
                case 5:
                    _bouncers[_correctIndex].Reset();
                    StateManager.GoToState(NextWord);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(NextWord)]
        public void NextWordState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // _timesUp is set asynchronously by the session timer, so it is checked only
                    // here, between words.
                    if (_timesUp)
                    {
                        DisableUserInput();
                        StateManager.GoToState(Finish);
                    }

                    // SetupWords picks the target and two distractors in shuffled order.
                    // _correctIndex records which card holds the target, for the Correct,
                    // Incorrect and TimeOut states.
                    var randomizedList = SetupWords();
                    _correctIndex = randomizedList.FindIndex(x => x == _correctWord);
                    for (int i = 0; i < _bouncers.Count; i++)
                    {
                        _bouncers[i].Word = randomizedList[i];
                    }
                    break;
                case 1:
                    StateManager.GoToState(Start);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
          
        }

        [State(Finish)]
        public void FinishState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    
                    // Loads the end-of-game audio. _newHighScore is replaced by a fresh instance,
                    // so the handlers attached here are the only ones on it.
                    _timesUpAudio = InitializeAudio("05_TimesUp");
                    _newHighScore = InitializeAudio("06_NewHighScore");
                    _letsGo = InitializeAudio("07_LetsGo",AudioType.Word);
                    // Clearing the words and disabling containers stops any further presses. Each
                    // bouncer then swaps its reveal and sad animations for celebrate and cheer
                    // ones matching its shuffled number.
                    _bouncers.ForEach(x => x.Word = "");
                    
                    _bouncers.ForEach(x => x.Container.Disable());
                    for (int i = 0; i < _bouncers.Count;i++)
                    {
                        _bouncers[i].InitEndState(MediaSet, Factory, _bouncerNumbers[i]);
                    }
                    break;
                case 1:
                    // Celebration media must download before step 2 lays it out, and the "times
                    // up" instruction plays while it downloads.
                    _bouncers.ForEach(x => StateManager.WaitFor(x.DownloadCelebrate()));
                    StateManager.WaitFor(AudioManager.PlayInstruction(_timesUpAudio));
                    break;
                case 2:
                    _bouncers.ForEach(x => x.LayoutCelebrate());
                    break;
                case 3:
                    _bouncers.ForEach(x => StateManager.WaitFor(x.Celebrate()));
                    break;
                case 4:
                    // On a new high score, the value is written back into the saved dictionary as
                    // the display's high-score string. The panel is made visible even if there was
                    // no saved score at the start.
                    if (_setNewHighScore)
                    {
                        _activitySpecific["HighScore"] = _scoreDisplay.HighScore;
                        _scoreDisplay.ShowHighScore();
                        _newHighScore.Started += (sender, args) =>
                            {
                                _scoreDisplay.HighlightHighScore();
                            };
                        _newHighScore.Stopped += (sender, args) =>
                            {
                                _scoreDisplay.UnhighlightHighScore();
                            };
                        StateManager.WaitFor(AudioManager.PlayInstruction(_newHighScore));
                    }

                    // Saved data and per-skill percentages are stored whether or not a new high
                    // score was set.
                    SetSavedData(_activitySpecific);
                    SetPercentageScoresData(_scoreResponses);
                    break;
                case 5:
                    if (_setNewHighScore)
                    {
                        // Cheer animations play only after a new high score.
                        _bouncers.ForEach(x => StateManager.WaitFor(x.Cheer()));
                    }
                    break;
                case 6:
                    // Ends the game by enabling the navigation bar's LetsGo button and playing the
                    // "let's go" prompt. LetsGo then tears the activity down.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow();
                    EnableUserInput(15 * 1000);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Stopping the per-word timer first keeps a late timeout from also firing. Input is
        /// disabled until StartState enables it for the next word, so one press decides the answer.
        /// </summary>
        private void OnBouncerPressed(object sender, PressEventArgs pressEventArgs)
        {
            StopTime();
            DisableUserInput();
            _selectedBouncer = (Bouncer)sender;
            // The answer is judged by comparing the card's current text with the target word.
            StateManager.GoToState(_selectedBouncer.Word == _correctWord ? Correct : Incorrect);
        }

        /// <summary>
        /// Per-word timeout, with the same teardown as a press. It then routes to TimeOut, which
        /// scores the word as wrong.
        /// </summary>
        private void ActivityTimerEventHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            StopTime();
            DisableUserInput();
            StateManager.GoToState(TimeOut);
        }

        /// <summary>
        /// Detaches and disposes the session timer and nulls it, so the pause and continue handlers
        /// skip it from now on.
        /// </summary>
        private void OutOfTimeEventHandler(object sender, ActivityTimerEventArgs e)
        {
            _gameTimer.ActivityTimerEventHandler -= OutOfTimeEventHandler;
            _gameTimer.Dispose();
            _gameTimer = null;

            _timesUp = true;
        }

        /// <summary>
        /// First pass: questions are served in dataset order with distractors 0 and 1. After the
        /// last question, each later call serves from _roundWords. Whenever _questionNumber reaches
        /// the last index again, a new round is built: last round's wrong words shuffled first,
        /// then its right words shuffled. Because each word lands in exactly one list, every round
        /// holds as many words as there are questions.
        /// </summary>
        private List<string> SetupWords()
        {
            if (_firstTimeThroughWords)
            {
                _questionNumber++;
                _correctWord = _activityData.Questions[_questionNumber].TargetWord;
                // On the first pass each question needs at least two distractors. Replay rounds
                // also use indices 2 and 3, so four are needed once replay starts.
                var randomizedList = new List<string> { _correctWord, _activityData.Questions[_questionNumber].Distractors[0], _activityData.Questions[_questionNumber].Distractors[1] };
                if (_questionNumber == _activityData.Questions.Count-1)
                {
                    _firstTimeThroughWords = false;
                }
                // On the first pass, the question index and the actual index are the same, and
                // every answer is recorded as attempt 1.
                _actualQuestionNumber = _questionNumber;
                _attemptNumber = 1;
                randomizedList.Shuffle(RandomFactory);

                return randomizedList;
            }
            if (_questionNumber == _activityData.Questions.Count-1)
            {
                _roundWords.Clear();
                if (_incorrectWords.Count != 0)
                {
                    // Lists are shuffled before being appended, so order is random within each
                    // group, but missed words always come before correct ones.
                    _incorrectWords.Shuffle(RandomFactory);
                    _roundWords.AddRange(_incorrectWords);
                }
                if(_correctWords.Count != 0)
                {
                    _correctWords.Shuffle(RandomFactory);
                    _roundWords.AddRange(_correctWords);
                }
                _everyOther = !_everyOther;
                _distractor1Number = _everyOther ? 0 : 2;
                _distractor2Number = _everyOther ? 1 : 3;
                _correctWords.Clear();
                _incorrectWords.Clear();
                _attemptNumber++;
                // Reset to -1 so the increment below starts the new round at index 0.
                _questionNumber = -1;
            }
            _questionNumber++;
            _correctWord = _roundWords[_questionNumber];
            // Maps the replay word back to the first question with that target word, to get its
            // distractors and skill.
            _actualQuestionNumber = _activityData.Questions.FindIndex(x => x.TargetWord == _correctWord); 
            var randomizedListOfWords = new List<string> { _correctWord, _activityData.Questions[_actualQuestionNumber].Distractors[_distractor1Number], _activityData.Questions[_actualQuestionNumber].Distractors[_distractor2Number] };
            randomizedListOfWords.Shuffle(RandomFactory);
            return randomizedListOfWords;
        }

        /// <summary>
        /// Streak-based difficulty. With AdjustmentFrequency 2, Adjustment 1000 and a limit of
        /// 5000, two right answers in a row drop the limit to 4000, and two wrong ones raise it
        /// back to 5000. Any answer of the other kind restarts the streak, and the limit does not
        /// move when it already equals Min (for right answers) or Max (for wrong ones).
        /// </summary>
        public void AdjustTime(bool correct)
        {
            LoggingManager.Info("Adjust time: " + correct,false);
            LoggingManager.Info("Current Time: " + _currentTime, false);
            if (correct)
            {
                _correctCount++;
                _wrongCount = 0;
                if (_correctCount >= _timeData.AdjustmentFrequency)
                {
                    if (_currentTime != _timeData.Min)
                    {
                        _currentTime -= _timeData.Adjustment;
                        LoggingManager.Info("Time Adjusted Down To: "+_currentTime,false);
                    }
                    // The streak restarts after reaching the threshold, even when the limit is
                    // already at Min and does not change.
                    _correctCount = 0;
                }
            }
            else
            {
                _wrongCount++;
                _correctCount = 0;
                if (_wrongCount >= _timeData.AdjustmentFrequency)
                {
                    if (_currentTime != _timeData.Max)
                    {
                        _currentTime += _timeData.Adjustment;
                        LoggingManager.Info("Time Adjusted Up To: "+_currentTime, false);
                    }
                    _wrongCount = 0;
                }
            }

        }

        /// <summary>
        /// Assumes _timer is set, which holds after StartState step 2. It detaches the handler
        /// before disposing and nulls the field for the pause handlers.
        /// </summary>
        private void StopTime()
        {
            _timer.ActivityTimerEventHandler -= ActivityTimerEventHandler;
            _timer.Dispose();
            _timer = null;
        }

        /// <summary>
        /// Records the answer for the current question's skill and attempt. A right answer also
        /// adds a booster bit and advances the score display. The result is true only when
        /// ScoreDisplay.Correct reports the first time the score passes the starting high score.
        /// </summary>
        private bool Score(bool isCorrect = true, int response = 1)
        {
            ScoreQuestion(isCorrect, response, _attemptNumber);
            if (isCorrect)
            {
                RewardManager.AddOrangeBoosterBit(5);
                return _scoreDisplay.Correct();
            }
            return false;
        }

        /// <summary>
        /// Either timer can be null, because each is disposed and nulled once it fires or is
        /// stopped.
        /// </summary>
        private void PauseScreenOnContinuePressed(object sender, PauseScreenClickedEventArgs pauseScreenClickedEventArgs)
        {
            if (_timer != null) _timer.Resume();
            if (_gameTimer != null) _gameTimer.Resume();
        }

        private void NavBarOnPauseButtonPressed(object sender, EventArgs eventArgs)
        {
            if (_timer != null) _timer.Pause();
            if (_gameTimer != null) _gameTimer.Pause();
        }
        /// <summary>
        /// Disposes the bouncers and score display and detaches the pause handlers before the base
        /// class finishes.
        /// </summary>
        public override void LetsGo()
        {
            _bouncers.ForEach(x => x.Dispose());
            _scoreDisplay.Dispose();
            NavBar.PauseButtonPressed -= NavBarOnPauseButtonPressed;
            PauseScreen.ContinuePressed -= PauseScreenOnContinuePressed;
            base.LetsGo();
        }

        /// <summary>
        /// Returns the percentage record for the current question's skill, creating an empty one
        /// the first time that skill is seen. All questions with the same skill share one record.
        /// </summary>
        private ActivityPercentageData SkillsScores
        {
            get
            {
                var skill = _activityData.Questions[_actualQuestionNumber].Skill;
                if (!_scoreResponses.ContainsKey(skill))
                {
                    _scoreResponses[skill] = new ActivityPercentageData() { NumCorrect = 0, NumPossible = 0 };
                }
                return _scoreResponses[skill];
            }
        }

        /// <summary>
        /// Question numbers are recorded 1-based from _actualQuestionNumber. Each getter call
        /// returns the same dictionary entry, so the response, the correct count and the possible
        /// count all land on one record.
        /// </summary>
        private void ScoreQuestion(bool isCorrect, int response, int attemptNumber)
        {
            var questionInfo = new ActivityQuestionInfo()
            {
                Response = Convert.ToInt16(response),
                AttemptNumber = Convert.ToInt16(attemptNumber),
                QuestionNumber = Convert.ToInt16(_actualQuestionNumber + 1)
            };
            SkillsScores.Responses.Add(questionInfo);
            if (isCorrect) SkillsScores.NumCorrect += 1;
            SkillsScores.NumPossible += 1;
        }

        /// <summary>
        /// One pressable card with animated character art. It has three bounce variants for correct
        /// answers, single sad and reveal animations, and celebrate and cheer animations that are
        /// added only by InitEndState.
        /// </summary>
        public class Bouncer : IDisposable
        {
            private readonly EventHandler<PressEventArgs> _onPressed;

            public ISprite Container { get; internal set; }
            public Point Location
            {
                get { return Container.Location; }
                set { Container.Location = value; }
            }
            /// <summary>
            /// The shown word is stored only in the text sprite. Reading it returns the text
            /// currently displayed.
            /// </summary>
            public string Word
            {
                get
                {
                    return WordText.GetText();
                }
                set
                {
                    WordText.SetText(value);
                }
            }
            private IRandomFactory Random { get; set; }
            private List<IAnimation> CorrectAnimations { get; set; }
            private List<IAnimation> IncorrectAnimations { get; set; }
            private List<IAnimation> RevealAnimations { get; set; }
            private List<IAnimation> CelebrateAnimations { get; set; }
            private List<IAnimation> CheerAnimations { get; set; }
            private IGraphic WordBox { get; set; }
            private IText WordText { get; set; }
            private IGraphic Card { get; set; }
            private IGraphic CorrectHighlight { get; set; }
            private IGraphic IncorrectHighlight { get; set; }

            public Bouncer(IMediaSet mediaSet, IFactory factory, IRandomFactory random, string bouncerNumber, EventHandler<PressEventArgs> onPressed)
            {
                Random = random;
                // The rectangle container receives presses and parents every animation and the
                // card, so moving it moves the whole bouncer.
                Container = factory.RectangleFactory.Create(new Rect(-150.0, -150.0, 150.0, 150.0));
                Container.Enable();
                Container.Pressed += ContainerOnPressed;
                _onPressed = onPressed;
                // Animation names combine the artwork number with a variant, so each bouncer uses
                // its own set.
                CorrectAnimations = new List<IAnimation>() { factory.AnimationFactory.Create(mediaSet, "bounce_" + bouncerNumber + "_1_small", Container), factory.AnimationFactory.Create(mediaSet, "bounce_" + bouncerNumber + "_2_small", Container), factory.AnimationFactory.Create(mediaSet, "bounce_" + bouncerNumber + "_3_small", Container) };
                IncorrectAnimations = new List<IAnimation>() { factory.AnimationFactory.Create(mediaSet, "sad_" + bouncerNumber + "_small", Container) };
                RevealAnimations = new List<IAnimation>() { factory.AnimationFactory.Create(mediaSet, "reveal_" + bouncerNumber + "_small", Container) };
                CelebrateAnimations = new List<IAnimation>();
                CheerAnimations = new List<IAnimation>();

                Card = factory.GraphicFactory.Create(mediaSet, "Card", Container, false);

                CorrectHighlight = factory.GraphicFactory.Create(mediaSet, "CorrectCard", Card,false);
                IncorrectHighlight = factory.GraphicFactory.Create(mediaSet, "IncorrectCard", Card,false);
                // Registering the two overlays as the card's highlight and gray sprites lets
                // Card.Highlight and Card.Gray show the correct-colored or incorrect-colored card.
                Card.HighlightSprite = CorrectHighlight;
                Card.GraySprite = IncorrectHighlight;

                WordText = factory.TextFactory.Create("", Card);
                // The card starts transparent and appears only when FadeIn runs.
                Card.Opacity = 0.0;
            }

            /// <summary>
            /// Replaces the reveal and sad animations with celebrate and cheer ones for the end
            /// screen. The new animations sit at z-index -100, and the card gets 100, so the card
            /// draws in front of them. They are not downloaded here; DownloadCelebrate does that.
            /// </summary>
            public void InitEndState(IMediaSet mediaSet, IFactory factory, string bouncerNumber)
            {
                RevealAnimations.ForEach(x => x.Dispose());
                IncorrectAnimations.ForEach(x => x.Dispose());
                RevealAnimations.Clear();
                IncorrectAnimations.Clear();
                CelebrateAnimations = new List<IAnimation>() { factory.AnimationFactory.Create(mediaSet, "celebrate_" + bouncerNumber + "_small", Container) };
                CheerAnimations = new List<IAnimation>() { factory.AnimationFactory.Create(mediaSet, "cheer_" + bouncerNumber + "_small", Container) };

                CelebrateAnimations.ForEach(x => x.ZIndex = -100);
                CheerAnimations.ForEach(x => x.ZIndex = -100);

                Card.ZIndex = BouncyBlends.Introduction;
            }

            /// <summary>
            /// Re-raises the container press to the game's handler with this bouncer as sender,
            /// which OnBouncerPressed casts back to Bouncer.
            /// </summary>
            private void ContainerOnPressed(object sender, PressEventArgs pressEventArgs)
            {
                _onPressed.RaiseEvent(this, new BoxPressedEventArgs());
            }

            /// <summary>
            /// Returns the celebrate and cheer download events to be awaited together. Both lists
            /// are empty before InitEndState.
            /// </summary>
            public WaitEvent[] DownloadCelebrate()
            {
                var waitEvents = new List<WaitEvent>();
                waitEvents.AddRange(CelebrateAnimations.Select(animation => animation.Download()).Cast<WaitEvent>());
                waitEvents.AddRange(CheerAnimations.Select(animation => animation.Download()).Cast<WaitEvent>());
                return waitEvents.ToArray();
            }

            public void LayoutCelebrate()
            {
                CelebrateAnimations.ForEach(LayoutAnimation);
                CheerAnimations.ForEach(LayoutAnimation);
            }

            /// <summary>
            /// Covers the card, both overlays and all three gameplay animation lists. The celebrate
            /// and cheer lists are still empty at this point.
            /// </summary>
            public WaitEvent[] Download()
            {
                var waitEvents = new List<WaitEvent>() { Card.Download(), IncorrectHighlight.Download(), CorrectHighlight.Download()};
                waitEvents.AddRange(CorrectAnimations.Select(animation => animation.Download()).Cast<WaitEvent>());
                waitEvents.AddRange(IncorrectAnimations.Select(animation => animation.Download()).Cast<WaitEvent>());
                waitEvents.AddRange(RevealAnimations.Select(animation => animation.Download()).Cast<WaitEvent>());
                return waitEvents.ToArray();
            }
            /// <summary>
            /// Must follow Download, since it reads sizes. The card is halved, centered in the
            /// container and then pushed down by its own height below the character. One random
            /// bounce animation is left visible as the idle pose.
            /// </summary>
            public void Layout()
            {
                Container.ZIndex = BouncyBlends.Setup;
                CorrectAnimations.ForEach(LayoutAnimation);
                IncorrectAnimations.ForEach(LayoutAnimation);
                RevealAnimations.ForEach(LayoutAnimation);
                Card.Resize(0.5);
                CenterOnParent(Card);
                Card.Y += Card.Height;
                WordText.FontSize = 28;
                WordText.CenterOnParent();
                CorrectAnimations[Random.Next(CorrectAnimations.Count)].Visible = true;
            }
            /// <summary>
            /// Fades the card to full opacity; the arguments given are 1000, 1f and 0.
            /// </summary>
            public WaitEvent FadeIn()
            {
                return Card.FadeTo(1000, 1f, 0);
            }
            #region Helpers

            private static void LayoutAnimation(IAnimation animation)
            {
                // Anchors each animation at (0, its width) and offsets it to (-10, -17) inside the
                // container, hidden until chosen.
                animation.RegPoint = new Point(0, animation.Width);
                animation.Location = new Point(-10, -17);
                animation.Visible = false;
            }

            /// <summary>
            /// Centers a sprite in its parent, and leaves it where it is when it has no parent.
            /// </summary>
            private void CenterOnParent(ISprite sprite)
            {
                if (sprite.ParentSprite == null)
                {
                    return;
                }
                sprite.Location = new Point((sprite.ParentSprite.Width - sprite.Width) / 2, (sprite.ParentSprite.Height - sprite.Height) / 2);
            }
            private void HideAllAnimations()
            {
                CorrectAnimations.ForEach(x => x.Visible = false);
                IncorrectAnimations.ForEach(x => x.Visible = false);
                RevealAnimations.ForEach(x => x.Visible = false);
                CelebrateAnimations.ForEach(x => x.Visible = false);
                CheerAnimations.ForEach(x => x.Visible = false);
            }

            /// <summary>
            /// Only downloaded animations are hidden and rewound, so Reset can run before the
            /// celebrate and cheer media exist.
            /// </summary>
            private void ResetAnimation(IAnimation animation)
            {
                if (animation.IsDownloaded)
                {
                    animation.Visible = false;
                    animation.Rewind();
                }
            }
            #endregion Helpers

            /// <summary>
            /// Hides every other animation so one pose shows at a time, then plays a random bounce
            /// variant. The card is tinted with the correct overlay unless colorBox is false.
            /// </summary>
            public WaitEvent Correct(bool colorBox = true)
            {
                HideAllAnimations();
                var animation = Random.Next(CorrectAnimations.Count);
                CorrectAnimations[animation].Visible = true;
                if (colorBox) Card.Highlight();
                return CorrectAnimations[animation].Play();
            }

            /// <summary>
            /// Plays the sad animation and grays the card with the incorrect overlay. It needs
            /// IncorrectAnimations to be non-empty, which holds only until InitEndState clears it.
            /// </summary>
            public WaitEvent Incorrect()
            {
                HideAllAnimations();
                var animation = Random.Next(IncorrectAnimations.Count);
                IncorrectAnimations[animation].Visible = true;
                Card.Gray();
                return IncorrectAnimations[animation].Play();
            }

            /// <summary>
            /// Used on the correct card after a wrong answer or timeout. The reveal animation plays
            /// with the correct highlight.
            /// </summary>
            public WaitEvent Reveal()
            {
                HideAllAnimations();
                var animation = Random.Next(RevealAnimations.Count);
                RevealAnimations[animation].Visible = true;
                Card.Highlight();
                return RevealAnimations[animation].Play();
            }

            /// <summary>
            /// Valid only after InitEndState has filled the list and DownloadCelebrate has
            /// completed.
            /// </summary>
            public WaitEvent Celebrate()
            {
                HideAllAnimations();
                var animation = Random.Next(CelebrateAnimations.Count);
                CelebrateAnimations[animation].Visible = true;
                return CelebrateAnimations[animation].Play();
            }

            public WaitEvent Cheer()
            {
                HideAllAnimations();
                var animation = Random.Next(CheerAnimations.Count);
                CheerAnimations[animation].Visible = true;
                return CheerAnimations[animation].Play();
            }
            /// <summary>
            /// Clears the tint, rewinds every downloaded animation and shows one random bounce
            /// animation again as the idle pose, matching the state after Layout.
            /// </summary>
            public void Reset()
            {
                Card.Ungray();
                Card.Unhighlight();

                CorrectAnimations.ForEach(ResetAnimation);
                IncorrectAnimations.ForEach(ResetAnimation);
                RevealAnimations.ForEach(ResetAnimation);
                CelebrateAnimations.ForEach(ResetAnimation);
                CheerAnimations.ForEach(ResetAnimation);
                CorrectAnimations[Random.Next(CorrectAnimations.Count)].Visible = true;

            }

            /// <summary>
            /// Detaches the press handler before disposing the container and its child sprites.
            /// </summary>
            public void Dispose()
            {
                Container.Pressed -= ContainerOnPressed;
                Container.SafeDispose();
            }
        }

        /// <summary>
        /// Shows the running score and the high score side by side. The high-score panel can start
        /// hidden when no saved score exists and is revealed by ShowHighScore.
        /// </summary>
        public class ScoreDisplay
        {
            private int _highScore;
            /// <summary>
            /// The high score at construction. Beating it is judged against this fixed value, while
            /// _highScore follows the score once it is passed.
            /// </summary>
            private readonly int _initalHighScore;
            private int _score;
            /// <summary>
            /// Makes sure Correct returns true only once per game.
            /// </summary>
            private bool _highScoreNotified;
            private double _highStartOpacity;

            public ISprite Container { get; set; }

            public IText HighNumber { get; set; }
            public IText ScoreNumber { get; set; }
            /// <summary>
            /// Two panels built from the same "Score" graphic. Only the high-score panel has a
            /// highlight overlay.
            /// </summary>
            private IGraphic HighDispaly { get; set; }
            private IGraphic ScoreDispaly { get; set; }
            private IText HighText { get; set; }
            private IText ScoreText { get; set; }
            private IGraphic HighHighlight { get; set; }

            public bool HighScoreActive { get; internal set; }

            public ScoreDisplay(IMediaSet mediaSet, IFactory factory, int highScore = 0, bool shouldDisplayHighScore = true)
            {
                Container = factory.RectangleFactory.Create(new Rect(0.0, 0.0, 1.0, 1.0));

                HighDispaly = factory.GraphicFactory.Create(mediaSet, "Score", Container, false);
                HighHighlight = factory.GraphicFactory.Create(mediaSet, "ScoreHighlight", HighDispaly, false);
                HighDispaly.HighlightSprite = HighHighlight;

                HighText = factory.TextFactory.Create("High Score", HighDispaly);
                HighText.FontSize = 20.0;
                HighNumber = factory.TextFactory.Create(highScore.ToString(), HighDispaly);
                HighNumber.FontSize = 28.0;
                HighDispaly.Location = Point.Origin;

                ScoreDispaly = factory.GraphicFactory.Create(mediaSet, "Score", Container, false);
                
                ScoreText = factory.TextFactory.Create("Score", ScoreDispaly);
                ScoreText.FontSize = 20.0;
                ScoreNumber = factory.TextFactory.Create("0", ScoreDispaly);
                ScoreNumber.FontSize = 28.0;
                ScoreDispaly.Location = Point.Origin;
                _score = 0;
                _highScore = highScore;
                _initalHighScore = highScore;

                HighScoreActive = shouldDisplayHighScore;
                // Without a saved score, the high-score panel and its overlay are hidden, so
                // HighlightHighScore and UnhighlightHighScore do nothing until ShowHighScore.
                if (!shouldDisplayHighScore)
                {
                    HighDispaly.Visible = false;
                    HighHighlight.Visible = false;
                }

                // Everything starts transparent and is revealed by FadeIn.
                ScoreDispaly.Opacity = 0.0;
                HighDispaly.Opacity = 0.0;
                HighHighlight.Opacity = 0.0;
            }

            /// <summary>
            /// Increments the score and updates the numbers. With a starting high score of 3, the
            /// fourth correct answer sets the high score to 4, makes the panel fully opaque and
            /// returns true. The fifth and later answers keep raising the high number but return
            /// false. A starting high score of 0 makes the first correct answer return true.
            /// </summary>
            public bool Correct()
            {
                _score++;
                if (_score > _initalHighScore && !_highScoreNotified)
                {
                    _highScore = _score;
                    ScoreNumber.SetText(_score.ToString());
                    HighDispaly.Opacity = 1.0;
                    HighHighlight.Opacity = 1.0;
                    HighNumber.SetText(_highScore.ToString());
                    _highScoreNotified = true;
                    return true;
                }
                // Once past the starting high score, the high number follows the score on every
                // later answer.
                if (_score > _initalHighScore)
                {
                    _highScore = _score;
                    HighNumber.SetText(_highScore.ToString());
                    ScoreNumber.SetText(_score.ToString());
                }

                else
                {
                    ScoreNumber.SetText(_score.ToString());
                }
                return false;
            }

            public Point Location
            {
                get{ return Container.Location;}
                set{ Container.Location = value;}
            }

            /// <summary>
            /// The high score as text, which is the form stored in the saved data dictionary.
            /// </summary>
            public string HighScore
            {
                get { return _highScore.ToString(); }
            }

            /// <summary>
            /// Returns the download events for both panels and the overlay, to be awaited together
            /// before Layout.
            /// </summary>
            public WaitEvent[] Download()
            {
                var waitEvents = new List<WaitEvent>() { ScoreDispaly.Download(), HighDispaly.Download(), HighHighlight.Download()};
                return waitEvents.ToArray();
            }

            /// <summary>
            /// Needs downloaded graphics for their sizes. The high-score panel is nudged 10 right,
            /// and the score panel sits 30 past its width. Labels are centered and then moved below
            /// the vertical middle, with the numbers left centered.
            /// </summary>
            public void Layout()
            {
                HighDispaly.X += 10;
                ScoreDispaly.X = HighDispaly.Width + 30;
                ScoreText.CenterOnParent();
                ScoreText.Y = ScoreDispaly.Height / 2 + 10;
                HighText.CenterOnParent();
                HighText.Y = HighDispaly.Height / 2 + 25;
                ScoreNumber.CenterOnParent();
                HighNumber.CenterOnParent();
            }

            /// <summary>
            /// The score panel fades to full opacity, while the high-score panel and overlay fade
            /// only to 0.5 so the high score looks muted until highlighted.
            /// </summary>
            public WaitEvent[] FadeIn()
            {
                var waitEvents = new List<WaitEvent> { ScoreDispaly.FadeTo(1000, 1f, 0), HighDispaly.FadeTo(1000, 0.5f, 0), HighHighlight.FadeTo(1000, 0.5f, 0)};
                return waitEvents.ToArray();
            }

            public void ShowHighScore()
            {
                HighDispaly.Visible = true;
                HighHighlight.Visible = true;
                HighScoreActive = true;
            }

            /// <summary>
            /// Saves the current opacity so UnhighlightHighScore can restore it. The pair should
            /// run in that order, since restoring without a prior highlight uses the field's
            /// default.
            /// </summary>
            public void HighlightHighScore()
            {
                if (HighDispaly.Visible)
                {
                    _highStartOpacity = HighDispaly.Opacity;
                    HighDispaly.Opacity = 1.0;
                    HighHighlight.Opacity = 1.0;
                    HighDispaly.Highlight();
                }
            }

            /// <summary>
            /// Restores the opacity saved by HighlightHighScore on both the panel and its overlay.
            /// </summary>
            public void UnhighlightHighScore()
            {
                if (HighDispaly.Visible)
                {
                    HighDispaly.Unhighlight();
                    HighDispaly.Opacity = _highStartOpacity;
                    HighHighlight.Opacity = _highStartOpacity;
                }
            }

            /// <summary>
            /// Disposes the container, which parents both panels.
            /// </summary>
            public void Dispose()
            {
                Container.SafeDispose();
            }
        }
    }
}
