/*
 * Runs a timed word game: each stage shows and speaks a target word while moving items (balloon
 * graphics) carrying pictures rise through five lanes, and the user clicks the pictures that match
 * the word. Intro loads audio, graphics and the word list. ChooseNextWord, GameLoop and
 * FadeOutIcons then repeat once per stage until the stage count is reached, and Conclusion shows
 * the reward screen. Stages cover the word list twice, and each stage adds three extra copies of
 * the target picture, which ResetMovingObjects removes again. Timers drive the flow: one launches
 * items, one ends the stage, one replays the word audio, and one flashes the progress timer near
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities;
using Imagine.Activities.Extensions;
using Imagine.Activities.JuegoDePalabras;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.IExtensions;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using AudioType = Imagine.Interface.Enum.AudioType;

namespace Imagine.Activities.JuegoDePalabras
{
    [ProductFeature(Product.K6Spanish)]
    [ActivityVisibility(ReleaseLevel.Unreleased)]
    public class JuegoDePalabras : Activity
    {
        /// <summary>
        /// State numbers used by the [State] attributes and by GoToState; each stage cycles
        /// ChooseNextWord, GameLoop, FadeOutIcons.
        /// </summary>
        protected const int IntroStateNum = 1;
        protected const int ChooseNextWord = 2;
        protected const int GameLoop = 3;
        protected const int FadeOutIcons = 4;
        protected const int Conclusion = 5;
        /// <summary>
        /// Length of one word stage: when _wordTimer fires, the stage ends whether or not the user
        /// found every matching picture.
        /// </summary>
        private const int LetterTimeInMillis = 20000;
        /// <summary>
        /// Interval of the repeating timer that replays the target word audio.
        /// </summary>
        private const int RepeatTargetLetterTimeInMillis = 7500;

        protected IGraphic Background;
        protected IGraphic Textbox;
        /// <summary>
        /// Tuning values set in the constructor; protected so a subclass can change them, for
        /// example in SetUp, which runs at the end of Init.
        /// </summary>
        protected int NumCopiesOfWords;
        protected int NumExtraCorrectAnswers;
        protected int TextYValue;
        protected int FontSize;
        /// <summary>
        /// TopSpeed and MinSpeed are launch intervals in milliseconds, so the smaller TopSpeed is
        /// the fastest rate: correct clicks lower _speed from MinSpeed toward TopSpeed in
        /// SpeedUpRate steps.
        /// </summary>
        protected int TopSpeed;
        protected int MinSpeed;
        /// <summary>
        /// MovingObjectRate and SpeedRange shape the speed handed to each MovingItem in
        /// NextMovingItem.
        /// </summary>
        protected int MovingObjectRate;
        protected int SpeedUpRate;
        protected int SpeedRange;
        protected double YForegroundOffset;
        protected string[] MovingObjectBackgrounds;
        /// <summary>
        /// Five lanes matched by index: items go from y 600 to y -500 at x -20, 125, 270, 415 or
        /// 560.
        /// </summary>
        protected Point[] StartingPoints;
        protected Point[] EndingPoints;
        protected Point TimerLocation;

        /// <summary>
        /// Both are computed in SetUpTargetWords; _totalStages is twice the word count because each
        /// word is the target twice.
        /// </summary>
        private int _totalPointsToEarn;
        private int _totalStages;
        private JuegoDePalabrasDatasetData _datasetData;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _avanzar;
        private AudioSequence _incorrectClickAudioSequence;
        private AudioSequence _timeOutAudioSequence;
        private IAudio _targetWordAudio;
        private IAudio _correctClickAudio;
        private List<string> _allWords;
        private List<string> _allGraphicNames;
        private string _targetWord;
        private string _targetGraphicName;
        private string _targetGraphicMediaName;
        /// <summary>
        /// Word mapped to [audio name, graphic name], filled in SetUpTargetWords and read by
        /// GetNextTargetWord.
        /// </summary>
        private Dictionary<string, List<string>> _allWordInfo;
        private IText _targetWordText;
        private IProgressTimer _progressTimer;
        private ISpanishRewardScreen _rewardScreen;
        protected IProgressTimerFactory ProgressTimerFactory;
        protected ISpanishRewardScreenFactory RewardFactory;
        /// <summary>
        /// _movingItems and _movingItemForegrounds are paired by index in SetMovingObjects, so both
        /// must hold _numWords entries when a stage is set up.
        /// </summary>
        private List<MovingItem> _movingItems;
        private List<IGraphic> _movingItemForegrounds;
        private int _numCorrectClicks;
        private int _currWordIndex;
        /// <summary>
        /// Interval in milliseconds of _moveWordTimer, the time between launches, not a velocity.
        /// </summary>
        private int _speed;
        /// <summary>
        /// Lane passed to the next StartMoving call; each launch replaces it with the start point
        /// index of the item just started.
        /// </summary>
        private int _movingItemLocationIndex;
        private int _numWords;
        private int _currMovingItemIndex;
        private int _totalTime;
        /// <summary>
        /// _moveWordTimer launches items, _wordTimer ends a stage, _repeatTargetWordTimer replays
        /// the word, _gameTimer flashes the progress timer 10 s before the end.
        /// </summary>
        private IActivityTimer _moveWordTimer;
        private IActivityTimer _wordTimer;
        private IActivityTimer _repeatTargetWordTimer;
        private IActivityTimer _gameTimer;

        #region properties for unit testing
        /// <summary>
        /// Read-only views of private state for unit tests.
        /// </summary>
        protected List<IGraphic> test_movingItemForegrounds { get { return _movingItemForegrounds; } }
        protected List<MovingItem> test_movingItems { get { return _movingItems; } }
        protected int test_numCorrectClicks { get { return _numCorrectClicks; } }
        protected int test_numWords { get { return _numWords; } }
        #endregion

        /// <summary>
        /// Sets default tuning, and makes the activity wait for the progress-timer and
        /// reward-screen media sets before those components are created.
        /// </summary>
        public JuegoDePalabras(ActivityDependencies dependencies, IProgressTimerFactory progressTimerFactory, ISpanishRewardScreenFactory rewardFactory)
            : base(dependencies)
        {
            NumCopiesOfWords = 4;
            NumExtraCorrectAnswers = 3;
            TextYValue = 245;
            FontSize = 50;
            TopSpeed = 800;
            MinSpeed = 1100;
            MovingObjectRate = 11;
            SpeedUpRate = 50;
            SpeedRange = 175;
            YForegroundOffset = 30.0;
            StartingPoints = new[] { new Point(-20, 600), new Point(125, 600), new Point(270, 600), new Point(415, 600), new Point(560, 600) };
            EndingPoints = new[] { new Point(-20, -500), new Point(125, -500), new Point(270, -500), new Point(415, -500), new Point(560, -500) };
            TimerLocation = new Point(745,130);


            StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_ProgressTimer", true));
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_SpanishRewardScreen", true));
            RewardFactory = rewardFactory;
            ProgressTimerFactory = progressTimerFactory;
        }

        /// <summary>
        /// Loads this dataset's words and resets the per-run collections and counters before the
        /// SetUp hook; the word lists themselves are filled in Intro.
        /// </summary>
        protected override void Init()
        {
            _datasetData = new JuegoDePalabrasDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _allWordInfo = new Dictionary<string, List<string>>();
            _allWords = new List<string>();
            _allGraphicNames = new List<string>();
            _movingItems = new List<MovingItem>();
            _movingItemForegrounds = new List<IGraphic>();
            _currWordIndex = 0;
            _numCorrectClicks = 0;
            
            SetUp();
        }

        /// <summary>
        /// Empty hook for subclasses, run at the end of Init.
        /// </summary>
        protected virtual void SetUp()
        {

        }

        /// <summary>
        /// Must set Background and Textbox before Intro interaction 1 positions them.
        /// </summary>
        protected virtual void InitializeBackgroundGraphics()
        {
            Background = InitializeGraphic("balloon_background");
            Textbox = InitializeGraphic("textbox");
        }

        /// <summary>
        /// Dataset 4 uses a different colour set. Must run before SetUpTargetWords, which shuffles
        /// this array.
        /// </summary>
        protected virtual void InitializeMovingObjectBackgrounds()
        {
            if (DataSet == 4)
            {
                MovingObjectBackgrounds = new[] { "balloon_pink", "balloon_purple", "balloon_lightorange", "balloon_yellow" };
            }
            else
            {
                MovingObjectBackgrounds = new[] { "balloon_blue", "balloon_green", "balloon_orange", "balloon_red" };
            }
        }

        [State(IntroStateNum)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct1 = InitializeAudio("instruct1");
                    _instruct2 = InitializeAudio("instruct2");
                    _instruct3 = InitializeAudio("instruct3");
                    _instruct4 = InitializeAudio("instruct4");
                    _correctClickAudio = InitializeAudio("correct_sfx", AudioType.MediaSfx);

                    // Each run starts at the slowest launch interval.
                    _speed = MinSpeed;
                    InitializeBackgroundGraphics();
                    InitializeMovingObjectBackgrounds();
                    // SetUpTargetWords must follow InitializeMovingObjectBackgrounds, whose array
                    // it shuffles, and precede the next line, which needs _totalStages.
                    SetUpTargetWords();
                    

                    // 23.2 s per stage; for example 5 words give 10 stages and 232000 ms, so
                    // _gameTimer fires at 222000 ms to flash the timer.
                    _totalTime = 23200 * _totalStages;
                    _progressTimer = ProgressTimerFactory.Create(MediaSet, true);
                   
                    _gameTimer = InitializeActivityTimer(_totalTime - 10000, FlashTimer);
                    break;
                case 1:
                    // The first target is picked before SetMovingObjects, which needs its media
                    // name and extra copies. Textbox and timer start transparent and fade in at
                    // interaction 5.
                    Textbox.ZIndex = 1;
                    _progressTimer.ZIndex(1);
                    GetNextTargetWord();
                    SetMovingObjects();

                    Background.Location = Point.Origin;
                    Textbox.Location = Point.Origin;
                    _progressTimer.Location(TimerLocation);
                    Textbox.Opacity = 0;
                    _progressTimer.Opacity(0);
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;
                case 2:
                    StateManager.WaitFor(_progressTimer.Download());
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_instruct2));
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(_instruct3));
                    break;
                case 5:
                    Textbox.FadeTo(1000, 1);
                    _progressTimer.FadeIn(1000, 1);
                    // Items start launching from lane 0 while the last instruction plays.
                    _movingItemLocationIndex = 0;
                    _moveWordTimer = InitializeActivityTimer(_speed, NextMovingItem, true);
                    _moveWordTimer.Start();
                    StateManager.WaitFor(AudioManager.Play(_instruct4));
                    break;
                case 6:
                    // Progress timer and game timer start together so the flash comes 10 s before
                    // the progress timer runs out.
                    _progressTimer.Start(_totalTime);
                    _gameTimer.Start();
                    StateManager.GoToState(ChooseNextWord);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ChooseNextWord)]
        public void NextWord()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Runs at the start of every stage; FadeOutIcons disposes the word timers, so
                    // fresh ones are created here each time. Both audio sequences end with the
                    // current target word.
                    _targetWordText.TextAlignment = TextAlignment.Center;
                    _targetWordText.VerticalContentAlignment = VerticalContentAlignment.Center;
                    _targetWordText.Location = Point.Origin;
                    _targetWordText.Visible = false;
                    _targetWordText.ZIndex = 2;
                    _timeOutAudioSequence = new AudioSequence(_instruct4, _targetWordAudio);
                    // Its handler is the only code here that advances _currWordIndex and leaves
                    // GameLoop, so every stage lasts the full LetterTimeInMillis.
                    _wordTimer = InitializeActivityTimer(LetterTimeInMillis, LastWordTimedOut);
                    _repeatTargetWordTimer = InitializeActivityTimer(RepeatTargetLetterTimeInMillis, RepeatWord, true);
                    _incorrectClickAudioSequence = InitializeAudioSequence(InitializeAudio("incorrect_sfx", AudioType.MediaSfx), _targetWordAudio);
                    break;
                case 1:
                    AudioManager.SetLastInstruction(_timeOutAudioSequence);
                    // Keeps the centred X and moves the text down to TextYValue before showing it.
                    _targetWordText.Location = new Point(_targetWordText.X, TextYValue);
                    _targetWordText.Visible = true;
                    StateManager.WaitFor(AudioManager.Play(_targetWordAudio));
                    break;
                case 2:
                    // Replays begin only after the word has been spoken once.
                    _repeatTargetWordTimer.Start();
                    break;
                case 3:
                    _wordTimer.Start();
                    // Input stays enabled for 15000 ms, 5 s less than the stage timer.
                    EnableUserInput(LetterTimeInMillis - 5000);
                    StateManager.GoToState(GameLoop);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(GameLoop)]
        public void GameLoopState()
        {
            // Only waits; clicks and timers drive play until LastWordTimedOut switches to
            // FadeOutIcons.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FadeOutIcons)]
        public void FadeOutState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Stops input and all three stage timers first so no click or launch lands
                    // while items are cleared.
                    DisableUserInput();
                    _wordTimer.Dispose();
                    _moveWordTimer.Dispose();
                    _repeatTargetWordTimer.Dispose();
                    break;
                case 1:
                    foreach (MovingItem movingItem in _movingItems)
                    {
                        movingItem.FadeTo(2000f, 0.0f);
                    }
                    // Waits slightly longer than the 2000 ms fade.
                    StateManager.WaitFor(Delay(2100));
                    break;
                case 2:
                    foreach (MovingItem movingItem in _movingItems)
                    {
                        movingItem.StopMoving();
                    }
                    break;
                case 3:
                    // ResetMovingObjects must run before GetNextTargetWord, because it removes
                    // extra copies by the previous target's media name. After the final stage no
                    // new word is chosen.
                    ResetMovingObjects();
                    if (_currWordIndex != _totalStages)
                    {
                        _movingItemLocationIndex = 0;
                        GetNextTargetWord();
                    }
                    break;
                case 4:
                    if (_currWordIndex != _totalStages)
                    {
                        SetMovingObjects();
                    }
                    break;
                case 5:
                    // A fresh launch timer at the reset _speed; this also runs after the final
                    // stage, and ConclusionState disposes it.
                    _moveWordTimer = InitializeActivityTimer(_speed, NextMovingItem, true);
                    _moveWordTimer.Start();
                    break;
                case 6:
                    // LastWordTimedOut already advanced _currWordIndex, so reaching _totalStages
                    // means every stage is done.
                    if (_currWordIndex == _totalStages)
                    {
                        StateManager.GoToState(Conclusion);
                    }
                    else
                    {
                        StateManager.GoToState(ChooseNextWord);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Conclusion)]
        public void ConclusionState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _gameTimer.Dispose();
                    _progressTimer.StopFlashing();
                    // The score is correct clicks out of _totalPointsToEarn.
                    _rewardScreen = RewardFactory.Create(MediaSet, _numCorrectClicks, _totalPointsToEarn, false);
                    StateManager.WaitFor(_rewardScreen.Download());
                    _moveWordTimer.Dispose();
                    _avanzar = InitializeAudio("avanzar");
                    // Highlights the Additional nav button while the avanzar prompt plays.
                    _avanzar.Started += AvanzarOnStarted;
                    _avanzar.Stopped += AvanzarOnStopped;
                    break;
                case 1:
                    _progressTimer.Dispose();
                    Textbox.Visible = false;
                    _targetWordText.Visible = false;
                    _rewardScreen.Show();
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_rewardScreen.PlayAudio()));
                    break;
                case 3:
                    NavBar.EnableButton(NavBarButton.Additional, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_avanzar));
                    break;
                case 4:
                    // Accepts input for 15 s after the prompt.
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Fired once by _gameTimer, 10 s before the total time runs out.
        /// </summary>
        void FlashTimer(object sender, ActivityTimerEventArgs e)
        {
            _progressTimer.StartFlashing();
        }

        /// <summary>
        /// Fires every 7.5 s but skips its turn while any audio, such as an incorrect-click
        /// sequence, is still playing, so the word never overlaps other audio.
        /// </summary>
        void RepeatWord(object sender, ActivityTimerEventArgs e)
        {
            if (AudioManager.IsFinished)
            {
                AudioManager.Play(_targetWordAudio);
            }
        }

        /// <summary>
        /// Ends the current stage; this increment is what moves play to the next word.
        /// </summary>
        void LastWordTimedOut(object sender, ActivityTimerEventArgs e)
        {
            _currWordIndex += 1;
            StateManager.GoToState(FadeOutIcons);
        }

        /// <summary>
        /// Launches one item per tick. A random amount is subtracted from the interval before
        /// scaling, e.g. _speed 1100 and random 100 give (1100 - 100) * 11 = 11000. Each item takes
        /// its lane from the one launched before it. Once every item has launched, ticks only
        /// advance the index.
        /// </summary>
        void NextMovingItem(object sender, ActivityTimerEventArgs e)
        {
            if (_currMovingItemIndex < _movingItems.Count)
            {
                int speedRandom = RandomFactory.Next(SpeedRange);
                _movingItems[_currMovingItemIndex].SetSpeed((_speed - speedRandom) * MovingObjectRate);
                _movingItems[_currMovingItemIndex].StartMoving(_movingItemLocationIndex);
                _movingItemLocationIndex = _movingItems[_currMovingItemIndex].GetStartPointIndex();
            }

            _currMovingItemIndex += 1;
        }

        public override void LetsGo()
        {
            // The reward screen exists only after ConclusionState has created it.
            _rewardScreen.Dispose();
            base.LetsGo();
        }

        /// <summary>
        /// Builds word lookups, one moving item per picture slot, and the base foregrounds.
        /// Dictionary.Add throws ArgumentException on a repeated word. Example: 5 words give
        /// _numWords = 4 * 5 + 3 = 23 items, 20 base foregrounds (the 3 extras come per stage), 10
        /// stages and (4 + 3) * 10 = 70 points.
        /// </summary>
        private void SetUpTargetWords()
        {
            List<string> audioNamesAndMediaNames;
            foreach (JuegoDePalabrasWordData jsonWord in _datasetData.Words)
            {
                audioNamesAndMediaNames = new List<string> { jsonWord.Audio, jsonWord.Graphic};
                _allWordInfo.Add(jsonWord.Word, audioNamesAndMediaNames);
                _allWords.Add(jsonWord.Word);
                _allGraphicNames.Add(jsonWord.Graphic);
            }
            _numWords = NumCopiesOfWords * _allWords.Count + NumExtraCorrectAnswers;

            _targetWordText = InitializeText("");
            _targetWordText.ZIndex = 2;
            _targetWordText.Width = 800;
            _targetWordText.FontFamily = FontFamily.Andes;
            _targetWordText.FontSize = FontSize;
            _targetWordText.Height = 600;

            // Backgrounds are drawn in shuffled rounds of four, reshuffled when a round is used
            // up, so each colour appears once in every four consecutive items.
            MovingObjectBackgrounds.Shuffle(RandomFactory);
            int backgroundRandomIndex = 0;
            for (int index = 0; index < _numWords; index++)
            {
                if (backgroundRandomIndex >= MovingObjectBackgrounds.Count())
                {
                    MovingObjectBackgrounds.Shuffle(RandomFactory);
                    backgroundRandomIndex = 0;
                }
                MovingItem movingItem = new MovingItem(InitializeGraphic(MovingObjectBackgrounds[backgroundRandomIndex]), StartingPoints, 
                                                        EndingPoints, YForegroundOffset);
                _movingItems.Add(movingItem);
                backgroundRandomIndex += 1;
            }

            foreach (string graphicName in _allGraphicNames)
            {
                for (int index = 0; index < NumCopiesOfWords; index++)
                {
                    _movingItemForegrounds.Add(InitializeGraphic(graphicName));
                }
            }

            _totalStages = _allGraphicNames.Count * 2;
            _totalPointsToEarn = (NumCopiesOfWords + NumExtraCorrectAnswers) * _totalStages;
        }

        /// <summary>
        /// Picks the target for _currWordIndex, wrapping once so the list is used twice: with 5
        /// words, index 7 gives word 2. Indices stay below twice the word count because
        /// FadeOutIcons calls this only while _currWordIndex differs from _totalStages.
        /// </summary>
        private void GetNextTargetWord()
        {
            if (_currWordIndex >= _allWords.Count)
            {
                _targetWord = _allWords[_currWordIndex - _allWords.Count];
            }
            else
            {
                _targetWord = _allWords[_currWordIndex];
            }

            _targetWordText.Visible = false;
            _targetWordText.SetText(_targetWord);

            List<string> audioMediaNameAndGraphicName;
           
            // Always found, since every word in _allWords was also added to _allWordInfo. The
            // media name comes from a graphic initialized with the target's graphic name, so it
            // compares directly with the foregrounds' MediaName.
            if (_allWordInfo.TryGetValue(_targetWord, out audioMediaNameAndGraphicName))
            {
                _targetWordAudio = InitializeAudio(audioMediaNameAndGraphicName[0], AudioType.MediaAudio);
                _targetGraphicName = audioMediaNameAndGraphicName[1];
                _targetGraphicMediaName = InitializeGraphic(_targetGraphicName).MediaName;
             
                for (int index = 0; index < NumExtraCorrectAnswers; index++)
                {
                    // The extra copies are appended at the end before the shuffle;
                    // ResetMovingObjects removes three copies of the target picture afterwards.
                    _movingItemForegrounds.Add(InitializeGraphic(_targetGraphicName));
                }

                // Spreads the seven target copies (four base, three extra) among the other
                // pictures.
                _movingItemForegrounds.Shuffle(RandomFactory);

                // Launching starts again from the first item.
                _currMovingItemIndex = 0;
            }
        }

        /// <summary>
        /// Pairs foreground i with moving item i and wires every copy of the target picture, base
        /// or extra, to the correct-click handler and all others to the wrong-click handler. The
        /// handlers stay attached until ResetMovingObjects removes them.
        /// </summary>
        private void SetMovingObjects()
        {
            for (int movingItemIndex = 0; movingItemIndex < _movingItemForegrounds.Count; movingItemIndex++)
            {
                if (_movingItemForegrounds[movingItemIndex].MediaName == _targetGraphicMediaName)
                {
                    _movingItemForegrounds[movingItemIndex].Pressed += CorrectGraphicOnPressed;
                }
                else
                {
                    _movingItemForegrounds[movingItemIndex].Pressed += WrongGraphicOnPressed;
                }

                _movingItems[movingItemIndex].SetForegroundImage(_movingItemForegrounds[movingItemIndex], _targetGraphicMediaName);
            }
        }

        private void ResetMovingObjects()
        {
            // Each stage restarts at the slowest launch interval.
            _speed = MinSpeed;
            foreach (MovingItem movingItem in _movingItems)
            {
                movingItem.Reset();
            }
            // Detaches both handlers from every foreground so the next SetMovingObjects does not
            // add a second subscription.
            foreach (IGraphic foreground in _movingItemForegrounds)
            {
                foreground.Pressed -= WrongGraphicOnPressed;
                foreground.Pressed -= CorrectGraphicOnPressed;
            }

            // At least seven target copies are present, so each of the three lookups finds one.
            for (int index = 0; index < NumExtraCorrectAnswers; index++)
            {
                // Copies of the target picture are interchangeable, so removing any three keeps
                // the count of each picture the same from stage to stage.
                int extraIndex = _movingItemForegrounds.FindLastIndex(foreground => foreground.MediaName == _targetGraphicMediaName);
                var extraGraphic = _movingItemForegrounds[extraIndex];
                _movingItemForegrounds.RemoveAt(extraIndex);
                extraGraphic.Dispose();
            }
        }

        /// <summary>
        /// Counts a point and shortens the launch interval by 50 ms until it reaches TopSpeed:
        /// 1100, 1050, and so on to 800 after six clicks, then it stays at 800. The running timer
        /// picks up the new interval.
        /// </summary>
        private void CorrectGraphicOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _numCorrectClicks += 1;

            if (_speed > TopSpeed)
            {
                _speed -= SpeedUpRate;
            }
            else
            {
                _speed = TopSpeed;
            }

            if (_moveWordTimer != null)
            {
                _moveWordTimer.Interval = _speed;
            }

            AudioManager.PlaySfx(_correctClickAudio);
        }

        private void WrongGraphicOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            // Restarts the repeat countdown so the word is not replayed right after the incorrect
            // sequence, which already ends with it.
            _repeatTargetWordTimer.Restart();
            AudioManager.Play(_incorrectClickAudioSequence);
        }

        private void AvanzarOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.Unhighlight(NavBarButton.Additional);
        }

        private void AvanzarOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.Highlight(NavBarButton.Additional);
        }
    }
}
