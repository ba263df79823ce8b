/*
 * Runs a timed syllable game in which a target syllable is played each round. Birds or fish
 * carrying syllables are launched one per timer tick across three lanes, and the player presses
 * those that carry the target. Intro loads the syllables, builds one MovingBird per object and
 * pairs each with a text box. ChooseNextWord starts the round's timers, and GameLoop idles until
 * the word timer fires LastWordTimedOut. FadeOutIcons then scores and clears the round and loads
 * the next word, and Conclusion shows a reward built from correct presses against the target
 * syllables that could have been pressed. VelosilabasDataProvider turns the dataset JSON into the
 * syllable list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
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
using Imagine.Interface.Sprites;
using Imagine.Interface.Survey;

namespace Imagine.Activities.Velosilabas
{
    [ActivityVisibility(ReleaseLevel.UNDER_DEVELOPMENT, ReleaseVisibility.OFF)]
    [ProductFeature(Product.VELOCIDAD)]
    [ActivitySequenceName("Velosílabas")]

    
    public class Velosilabas : Activity
    {
        #region States
        protected const int IntroStateNum = 1;
        protected const int ChooseNextWord = 2;
        protected const int GameLoop = 3;
        protected const int FadeOutIcons = 4;
        protected const int Conclusion = 5;
        /// <summary>
        /// Length of one round: the word timer built from it calls LastWordTimedOut, which moves
        /// the game on from GameLoop. Conclusion also uses 3 * 20000 / 4 = 15000.
        /// </summary>
        private const int LetterTimeInMillis = 20000;
        private const int RepeatTargetLetterTimeInMillis = 7500;
        private const int NumExtraCorrectAnswers = 2;
        private const double BackgroundResizeFactor = .75;
        /// <summary>
        /// Smaller values are faster. _speed starts each round at MinSpeed (1100) and falls toward
        /// TopSpeed (800) with correct presses. It serves both as the launch timer interval and as
        /// the base of each bird's move value.
        /// </summary>
        private const int TopSpeed = 800;
        private const int MinSpeed = 1100;
        private const int MovingObjectRate = 11;
        private const int SpeedUpRate = 25;
        private const int SpeedRange = 175;
        private const int TransitionSpeed = 6000;
        private const int TextSize = 45;
        private IGraphic _background;
        /// <summary>
        /// Copies of each syllable placed among the birds per round: 3 by default, raised in Intro
        /// to 5 for three syllables and to 8 for fewer.
        /// </summary>
        private int _numCopiesOfWords = 3;
        private string[] _movingObjectBackgroundNames;
        private List<IGraphic> _movingObjectBackgrounds;
        #endregion
        
        #region Reset State Variables
        protected List<MovingBird> test_movingBirds { get { return _movingBirds; } }
        
        protected int test_numCorrectClicks  { get { return _numCorrectClicks; } }
        
        /// <summary>
        /// Three lanes in which birds enter at x 825 and leave at x -500 at the same height. The
        /// transition graphic uses the middle lane.
        /// </summary>
        private readonly Point[] _startingPoints = new[]
        {
            new Point(825, 15),
            new Point(825, 210),
            new Point(825, 400)
        };
        
        private readonly Point[] _endingPoints = new[]
        {
            new Point(-500, 15),
            new Point(-500, 210),
            new Point(-500, 400)
        };
        
        private readonly Point _timerLocation = new Point(25, 550);
        private VelosilabasDatasetData _datasetData;
        private IAudio _instruct1;
        private IAudio _avanzar;
        private IAudio _targetWordAudio;
        private AudioSequence _instruct2;
        private AudioSequence _incorrectClickAudioSequence;
        private IAudio _correctClickAudio;
        private List<string> _allSyllables;
        private List<string> _allSyllableAudios;
        private string _targetWord;
        private IProgressTimer _progressTimerComponent;
        private ISpanishRewardScreen _rewardScreenComponent;
        private readonly IProgressTimerFactory _progressTimerFactory;
        private readonly ISpanishRewardScreenFactory _rewardFactory;
        /// <summary>
        /// Both lists end up with _numWords entries and SetMovingObjects pairs them by index, so
        /// reshuffling the texts each round reassigns syllables to birds.
        /// </summary>
        private List<MovingBird> _movingBirds = new List<MovingBird>();
        private List<IText> _movingBirdText = new List<IText>();
        private double _yForegroundOffset = 0;
        private double _xForegroundOffset = 0;
        private int _numCorrectClicks = 0;
        private int _currWordIndex = 0;
        private int _speed;
        /// <summary>
        /// Lane index handed from one launched bird to the next; zeroed at the start of each round.
        /// </summary>
        private int _movingBirdLocationIndex;
        private int _numWords;
        /// <summary>
        /// Index of the next bird to launch; it keeps counting past the last bird until
        /// GetNextTargetWord zeroes it.
        /// </summary>
        private int _currMovingBirdIndex;
        private int _totalTime;
        /// <summary>
        /// Number of target syllables shown over the game. FadeOutIcons lowers it for correct birds
        /// still on screen and unpressed when a round ends, and it is handed to the reward screen
        /// with _numCorrectClicks.
        /// </summary>
        private int _totalPointsToEarn;
        /// <summary>
        /// One stage per entry of _allSyllables, so normally twice the dataset's syllable count.
        /// </summary>
        private int _totalStages;
        private IActivityTimer _moveWordTimer;
        private IActivityTimer _wordTimer;
        private IActivityTimer _repeatTargetWordTimer;
        private IActivityTimer _gameTimer;
        private bool _isOddDataset = false;
        private IGraphic _transitionGraphic;
        #endregion

        public Velosilabas(ActivityDependencies dependencies, IProgressTimerFactory progressTimerFactory, ISpanishRewardScreenFactory rewardFactory)
            : base(dependencies)
        {
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_ProgressTimer"));
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_SpanishRewardScreen"));
            _rewardFactory = rewardFactory;
            _progressTimerFactory = progressTimerFactory;
        }

        protected override void Init()
        {
            _datasetData = new VelosilabasDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _allSyllables = new List<string>();
            _allSyllableAudios = new List<string>();
            _movingBirds = new List<MovingBird>();
            _movingBirdText = new List<IText>();
            _movingObjectBackgrounds = new List<IGraphic>();
            _currWordIndex = 0;
            _numCorrectClicks = 0;
            _allSyllableAudios = new List<string>();

            // DataSet parity picks the theme in Intro: odd gives birds and the bird plane, even
            // gives fish and the ray, each with its own text offsets.
            if ((DataSet % 2) == 1)
            {
                _isOddDataset = true;
            }
        }

        [State(IntroStateNum)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    ///Set rounds based on number of syllables
                    if (_datasetData.Syllables.Count < 3)
                    {
                        // Fewer syllables get more copies each. 2 syllables give 8 * 2 + 2 = 18
                        // birds, 3 give 5 * 3 + 2 = 17, and 4 keep 3 * 4 + 2 = 14.
                        _numCopiesOfWords = 8;
                    }
                    else if (_datasetData.Syllables.Count < 4)
                    {
                        _numCopiesOfWords = 5;
                    }
                    
                    ///If dataset is odd, use the bird images
                    if (_isOddDataset)
                    {
                        _background = InitializeGraphic("bird_background");
                        _movingObjectBackgroundNames = new[] {"bird1", "bird2", "bird3"};
                        // These offsets place the syllable text within each bird or fish graphic
                        // and are passed to every MovingBird in ResizeObjects.
                        _xForegroundOffset = 22;
                        _yForegroundOffset = 20;
                        _transitionGraphic = InitializeGraphic("bird_plane");
                    }
                    else
                    {
                        _background = InitializeGraphic("fish_background");
                        _movingObjectBackgroundNames = new[] {"fish1", "fish2", "fish3"};
                        _xForegroundOffset = 12;
                        _yForegroundOffset = 0;
                        _transitionGraphic = InitializeGraphic("fish_ray");
                    }

                    ///Select the words and the moving bird objects
                    SetUpTargetWords();

                    ///Initialize Audios
                    _instruct1 = InitializeAudio("instruct1");
                    _correctClickAudio = InitializeAudio("correct_sfx", AudioType.SFX);

                    ///Setup Timers
                    _speed = MinSpeed;
                    // _totalStages comes from SetUpTargetWords above, so this must follow it. For
                    // example, 6 stages give 132000 ms, and the game timer flashes the progress
                    // timer at 117000, which is 15000 before the end.
                    _totalTime = 22000 * _totalStages;
                    _progressTimerComponent = _progressTimerFactory.Create(MediaSet);
                    _gameTimer = InitializeActivityTimer(_totalTime - 15000, FlashTimer);
                    break;
                
                // ResizeObjects creates the MovingBird objects, so it must run before
                // SetMovingObjects in the next interaction.
                case 1:
                    ///Resize all backgrounds to be used for the Moving Bird Objects
                    ResizeObjects();
                    break;
                
                ///Get the first targetword and set the moving objects 
                case 2:
                    // GetNextTargetWord sets _targetWord and fills the texts first, because
                    // SetMovingObjects compares each text to it.
                    GetNextTargetWord();
                    SetMovingObjects();
                    
                    ///Set the background and progressTimer
                    _background.Location = Point.Origin;
                    _progressTimerComponent.ZIndex(1);
                    _progressTimerComponent.Location(_timerLocation);
                    // Opacity 0 keeps the timer hidden until the next interaction fades it in.
                    _progressTimerComponent.Opacity(0);
                    StateManager.WaitFor(_progressTimerComponent.Download());
                    break;
                
                ///Show the progress timer, start the timers and (re)set the start point index of the moving objects
                case 3:
                    _progressTimerComponent.FadeIn(1000);
                    _movingBirdLocationIndex = 0;
                    // Repeating timer that launches one bird per tick; it is created here but
                    // started only in the next interaction, together with the game timer.
                    _moveWordTimer = InitializeActivityTimer(_speed, NextMovingBird, true);
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;

                case 4:
                    _gameTimer.Start();
                    _moveWordTimer.Start();

                    ///Move on to Gameloop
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
                    ///Get intro audios
                    _instruct2 = new AudioSequence(InitializeAudio("instruct2"), _targetWordAudio);
                    
                    ///Get timers
                    _wordTimer = InitializeActivityTimer(LetterTimeInMillis, LastWordTimedOut);
                    _repeatTargetWordTimer = InitializeActivityTimer(RepeatTargetLetterTimeInMillis, RepeatWord, true);

                    ///Get Audiosequence for when the user presses the incorrect words
                    _incorrectClickAudioSequence = InitializeAudioSequence(InitializeAudio("incorrect_sfx", AudioType.SFX), _targetWordAudio);
                    break;
                
                case 1:
                    //Play Instruction 2
                    AudioManager.PlayInstruction(_instruct2);
                    break;
                
                case 2:
                    //If this is the first time coming to this state (i.e. the first target word) then start the progress timer
                    if (_currWordIndex == 0)
                    {
                        // On the first word the launch timer is already running from Intro, so
                        // only the progress timer starts. On later words the launch timer was
                        // rebuilt in FadeOutIcons and is started here.
                        _progressTimerComponent.Start(_totalTime);
                    }
                    else
                    {
                        _moveWordTimer.Start();
                    }
                    
                    //Not dependent on whether the first time coming to this state or not
                    _repeatTargetWordTimer.Start();
                    
                    //Start the word timer and enable user input
                    _wordTimer.Start();
                    EnableUserInput(15000);
                    
                    //Go to repeat interaction for the GameLoop state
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
            switch (StateManager.Interaction)
            {
                default:
                    // Presses are handled by the text events, and the round ends when _wordTimer
                    // calls LastWordTimedOut.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FadeOutIcons)]
        public void FadeOutState()
        {
            switch (StateManager.Interaction)
            {
                ///End the game
                case 0:
                    //Disable user input, stop timers
                    DisableUserInput();
                    // NextWord and FadeOutIcons build new timers every round, so these are
                    // disposed here; the game timer keeps running across rounds.
                    _wordTimer.Dispose();
                    _moveWordTimer.Dispose();
                    _repeatTargetWordTimer.Dispose();

                    //Move transition object to first point
                    _transitionGraphic.Location = _startingPoints[1];
                    break;
                
                //Fade out all the moving bird objects
                case 1:
                    for (var i = 0; i < _movingBirds.Count; i++)
                    {
                        // A correct bird that is still visible and whose location passes
                        // IsXBetween(0, 800) was not pressed, since a correct press hides it. It
                        // is therefore taken out of the points the player could have earned.
                        if (_movingBirds[i].IsCorrect &&
                            _movingBirds[i].BackgroundImage.Location.IsXBetween(0, 800) &&
                            _movingBirds[i].BackgroundImage.Visible)
                        {
                            _totalPointsToEarn -= 1;
                        }
                        _movingBirds[i].FadeTo(1500, 0);
                    }
                    StateManager.WaitFor(Delay(1000));
                    break;
               
                //Move transport object to second point
                case 2:
                    _transitionGraphic.MoveTo(_endingPoints[1], TransitionSpeed);
                    StateManager.WaitFor(Delay(500));
                    break;
                
                //Stop moving the moving bird objects
                case 3:
                    foreach (var movingBird in _movingBirds)
                    {
                        // Movement stops only after the fade and the delays above, so birds keep
                        // flying while they fade.
                        movingBird.StopMoving();
                    }
                    StateManager.WaitFor(Delay(500));
                    break;
                
                case 4:
                    // Resetting must precede GetNextTargetWord: it detaches each text from its
                    // bird and unhooks the press handlers before the texts are rewritten and
                    // reshuffled. It also restores _speed to MinSpeed.
                    ResetMovingObjects();
                    // _currWordIndex was advanced in LastWordTimedOut, so equality with
                    // _totalStages means the last word is done and no new word is loaded.
                    if (_currWordIndex != _totalStages)
                    {
                        _movingBirdLocationIndex = 0;
                        GetNextTargetWord();
                    }
                    break;
                
                case 5:
                    if (_currWordIndex != _totalStages)
                    {
                        SetMovingObjects();
                    }
                    break;
                
                ///Reset timers
                case 6:
                    // _speed was reset to MinSpeed in interaction 4, so each round's launches
                    // start at the slow interval; NextWord starts this timer.
                    _moveWordTimer = InitializeActivityTimer(_speed, NextMovingBird, true);
                    break;


                ///Go to next target word or conclusion state
                case 7:
                    StateManager.GoToState(_currWordIndex == _totalStages ? Conclusion : ChooseNextWord);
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
                    _progressTimerComponent.StopFlashing();
                    _rewardScreenComponent = _rewardFactory.Create(MediaSet, _numCorrectClicks, _totalPointsToEarn);
                    StateManager.WaitFor(_rewardScreenComponent.Download());
                    _moveWordTimer.Dispose();
                    _avanzar = InitializeAudio("letsgo");
                    // The letsgo audio highlights the Next button while it plays and removes the
                    // highlight when it stops.
                    _avanzar.Started += AvanzarOnStarted;
                    _avanzar.Stopped += AvanzarOnStopped;
                    break;

                case 1:
                    _progressTimerComponent.Dispose();
                    _rewardScreenComponent.Show();
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_rewardScreenComponent.PlayAudio()));
                    break;

                case 3:
                    NavBar.EnableButton(NavBarButton.Next, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_avanzar));
                    break;

                case 4:
                    EnableUserInput(3 * LetterTimeInMillis / 4);
                    break;
                
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The timer that flashes the progress timer
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        private void FlashTimer(object sender, ActivityTimerEventArgs e)
        {
            _progressTimerComponent.StartFlashing();
        }

        /// <summary>
        /// The timer that repeats the target word if the target word does not play on its own
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        private void RepeatWord(object sender, ActivityTimerEventArgs e)
        { 
            // The target is repeated only when no other audio is playing, so a tick that falls
            // during an instruction or feedback sequence is skipped.
            if (AudioManager.IsFinished)
            {
                AudioManager.Play(_targetWordAudio);
            } 
        }

        /// <summary>
        /// Event to handle the timeout of the final word
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        private void LastWordTimedOut(object sender, ActivityTimerEventArgs e)
        {
            // The word index is advanced before FadeOutIcons runs, which is how that state tells
            // whether this was the last word.
            _currWordIndex++;
            StateManager.GoToState(FadeOutIcons);
        }

        /// <summary>
        /// Timer event to set off the moving objects moving across the screen
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        private void NextMovingBird(object sender, ActivityTimerEventArgs e)
        {
            // Ticks after every bird has launched do nothing but keep counting until
            // GetNextTargetWord resets the index.
            if (_currMovingBirdIndex < _movingBirds.Count)
            {
                ///Add randomize to speed for each moving bird object and start moving
                var rand = RandomFactory.Next(SpeedRange);
                // The move value is (_speed - r) * 11, with r taken from
                // RandomFactory.Next(SpeedRange). At _speed 1100 and r 100 that is 11000, so birds
                // within one round differ in pace.
                _movingBirds[_currMovingBirdIndex].SetSpeed((_speed - rand) * MovingObjectRate);
                _movingBirds[_currMovingBirdIndex].StartMoving(_movingBirdLocationIndex);
                // The bird returns the lane after the one it took, so consecutive launches rotate
                // through the lanes.
                _movingBirdLocationIndex = _movingBirds[_currMovingBirdIndex].GetStartPointIndex();
            }

            _currMovingBirdIndex++;
        }

        /// <summary>
        /// OnPressed event for synllable objects that contain the target word
        /// <param name="sender"></param>
        /// <param name="pressEventArgs"></param>
        /// </summary>
        private void CorrectGraphicOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _numCorrectClicks++;
            // Each correct press lowers _speed by 25 until it reaches 800: from 1100, twelve
            // presses reach 800 and later presses hold it there. The running launch timer then
            // gets the new interval.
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

            AudioManager.PlaySfx(_correctClickAudio, .5f);
        }

        /// <summary>
        /// OnPressed event for synlabes that do not contain the target word
        /// <param name="sender"></param>
        /// <param name="pressEventArgs"></param>
        /// </summary>
        private void WrongGraphicOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            // A wrong press plays the incorrect sound followed by the target word, and restarts
            // the repeat timer so the next automatic repeat comes a full 7500 ms later.
            _repeatTargetWordTimer.Restart();
            AudioManager.Play(_incorrectClickAudioSequence);
        }

        /// <summary>
        /// OnStopped event for final navigation highlight
        /// <param name="sender"></param>
        /// <param name="audioEventArgs"></param>
        /// </summary>
        private void AvanzarOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.Unhighlight(NavBarButton.Next);
        }

        /// <summary>
        /// OnStarted event for final navigation highlight
        /// <param name="sender"></param>
        /// <param name="audioEventArgs"></param>
        /// </summary>
        private void AvanzarOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.Highlight(NavBarButton.Next);
        }
        
        /// <summary>
        /// MovingObject (MovingBird) backgrounds are huge so we need to initialize them in the game and resize to fit the game screen
        /// </summary>
        private void ResizeObjects()
        {
            // One MovingBird is made per resized background, so _movingBirds ends up the same
            // length as _movingBirdText.
            _transitionGraphic.Resize(.85);
            foreach (var background in _movingObjectBackgrounds)
            {
                background.Resize(BackgroundResizeFactor, true);
                var movingBird = new MovingBird(background, _startingPoints, _endingPoints, _yForegroundOffset,
                    _xForegroundOffset);
                _movingBirds.Add(movingBird);
            }

            foreach (var syllBox in _movingBirdText)
            {
                syllBox.FontSize = TextSize;
            }
        }

        public override void LetsGo()
        {
            _rewardScreenComponent.Dispose();
            base.LetsGo();
        }

        /// <summary>
        /// From the JSON data, we get all the target words (syllables) and the necessary audio.
        /// Then we randomly populate an array of moving bird backroads for use in the game
        /// </summary>
        private void SetUpTargetWords()
        {
            // Builds _allSyllables from two shuffled passes over the dataset's syllables, so each
            // syllable appears twice. The last pick of the first pass is kept out of the second
            // pass's first draw and put back afterwards, so no syllable comes twice in a row
            // across the boundary. With a single syllable the second pass is empty and it appears
            // once.
            var tmpList = new List<int>();
            var prevTargetWordIndex = -1;
            for (var run = 0; run < 2; run++)
            {
                
                ///Preload list with all syllable indices but skip the first syllable if it was the last one of the first run
                for (var i = 0; i < _datasetData.Syllables.Count; i++)
                {
                    if (i != prevTargetWordIndex)
                    {
                        tmpList.Add(i);
                    }
                }

                while (tmpList.Count > 0)
                {
                    var rand = RandomFactory.Next(0, tmpList.Count);
                    _allSyllables.Add(_datasetData.Syllables[tmpList[rand]].Syllable);
                    _allSyllableAudios.Add(_datasetData.Syllables[tmpList[rand]].Audio);

                    if (prevTargetWordIndex != -1)
                    {
                        tmpList.Add(prevTargetWordIndex);
                        prevTargetWordIndex = -1;
                    }

                    // A count of 1 in the first pass means tmpList[rand] is that pass's last
                    // syllable; it is remembered before RemoveAt drops it.
                    if (tmpList.Count == 1 && run == 0)
                    {
                        prevTargetWordIndex = tmpList[rand];
                    }

                    tmpList.RemoveAt(rand);
                }
            }


            ///Get total number of words plus an additional 2 for when the targetWord is on screen
            _numWords = _numCopiesOfWords * (_allSyllables.Count / 2) + NumExtraCorrectAnswers;
            
            ///Take random moving bird Backgrounds for the moving objects
            _movingObjectBackgroundNames.Shuffle(RandomFactory);
            // Background names are dealt in shuffled passes of three and reshuffled after each
            // pass, so every three consecutive birds use all three images. For 17 birds that is
            // five full passes plus two more.
            var index = 0;
            for (var i = 0; i < _numWords; i++)
            {
                if (index >= _movingObjectBackgroundNames.Count())
                {
                    _movingObjectBackgroundNames.Shuffle(RandomFactory);
                    index = 0;
                }

                _movingObjectBackgrounds.Add(InitializeGraphic(_movingObjectBackgroundNames[index]));
                index++;
            }
            
            ///Prepopulate list of numWords with empty IText objects
            for (var i = 0; i < _numWords; i++)
            {
                // The texts start empty, and GetNextTargetWord writes all _numWords of them each
                // round.
                _movingBirdText.Add(InitializeText(""));
            }

            _totalStages = _allSyllables.Count;
            // Each round shows every syllable _numCopiesOfWords times, plus two extra copies of
            // the target. With 3 syllables that is (5 + 2) * 6 = 42.
            _totalPointsToEarn = (_numCopiesOfWords + NumExtraCorrectAnswers) * _totalStages;
        }

        /// <summary>
        /// Initialize all the syllable graphics with the current target word and the audio
        /// </summary>
        private void GetNextTargetWord()
        {
            _targetWordAudio = InitializeAudio(_allSyllableAudios[_currWordIndex], AudioType.MLE);
            _targetWord = _allSyllables[_currWordIndex];
            
            ///Copy the syllables until we run out of room and they are correctly filled
            var numToCopy = _numCopiesOfWords * (_allSyllables.Count / 2);
            var tmpCounter = 0;
            for (int i = 0; i < numToCopy; i++)
            {
                if (tmpCounter == _allSyllables.Count)
                {
                    tmpCounter = 0;
                }
                _movingBirdText[i].SetText(_allSyllables[tmpCounter]);
                tmpCounter++;
            }
            
            ///Populate the rest of the syllables with the target word
            for (var i = 0; i < NumExtraCorrectAnswers; i++)
            {
                // The last two texts always get the target, which fills the list to exactly
                // _numWords entries.
                _movingBirdText[numToCopy + i].SetText(_targetWord);
            }

            // Birds launch in list order and SetMovingObjects pairs texts with birds by index, so
            // shuffling the texts randomizes which syllable flies when.
            _movingBirdText.Shuffle(RandomFactory);
            _currMovingBirdIndex = 0;
        }

        /// <summary>
        /// OnPressed events for the syllables of the moving birds
        /// </summary>
        private void SetMovingObjects()
        {
            for (var i = 0; i < _movingBirdText.Count; i++)
            {
                if (_movingBirdText[i].GetText() == _targetWord)
                {
                    // This handler and the one MovingBird attaches in SetForegroundText both fire
                    // on a press: this one scores, and MovingBird's hides or grays the bird.
                    _movingBirdText[i].Pressed += CorrectGraphicOnPressed;
                }
                else
                {
                    _movingBirdText[i].Pressed += WrongGraphicOnPressed;
                }

                _movingBirds[i].SetForegroundText(_movingBirdText[i], _targetWord);
            }
        }

        /// <summary>
        /// Reset all moving object graphics and remove (OnPressed) events
        /// </summary>
        private void ResetMovingObjects()
        {
            // Resets the pace for the next round; the launch timer built in FadeOutIcons reads
            // this value.
            _speed = MinSpeed;
            foreach (var movingBird in _movingBirds)
            {
                movingBird.Reset();
            }
            foreach (var movingObjectText in _movingBirdText)
            {
                // Which handler was attached depended on the old target, so both are removed from
                // every text.
                movingObjectText.Pressed -= WrongGraphicOnPressed;
                movingObjectText.Pressed -= CorrectGraphicOnPressed;
            }
        }
    }

    /// <summary>
    /// Reads one dataset from dictionaries: a DatasetNum plus a Syllables list whose entries each
    /// give a Syllable text and the name of its Audio.
    /// </summary>
    public class VelosilabasDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public VelosilabasDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the JSON into the provider before any dataset is read from it.
        /// </summary>
        public VelosilabasDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public VelosilabasDatasetData GetDatasetData(int dataset)
        {
            // If the dataset is not a Dictionary<string, object>, the as cast yields null and the
            // indexer below throws. A missing key throws KeyNotFoundException.
            var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset) as Dictionary<string, object>;

            var velosilabasDatasetData = new VelosilabasDatasetData
            {
                DatasetNum = Convert.ToInt32(datasetJson["DatasetNum"]),
                Syllables = new List<VelosilabasSyllableData>()
            };
            var dicListSyllables = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["Syllables"]).ToList();
            foreach (var syllable in dicListSyllables)
            {
                var velosilabasSyllableData = new VelosilabasSyllableData
                {
                    Syllable = (string) syllable["Syllable"],
                    Audio = (string) syllable["Audio"]
                };
                velosilabasDatasetData.Syllables.Add(velosilabasSyllableData);
            }

            return velosilabasDatasetData;
        }
    }
}
