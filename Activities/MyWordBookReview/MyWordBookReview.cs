/*
 * Runs a review game in which pictures of one dataset's five words fall down the screen and the
 * child clicks the picture matching a spoken target word. Init picks and shuffles the word row and
 * pools graphics per word; the intro state picks one of three scenes and loads its background,
 * side markers and wrapper pool; the game state loads per-word audio and creates a drop timer and
 * a 30-second round timer. GameLoopFired spawns falling objects, the press and shrink handlers
 * score points and fill the side counter, and NextStep moves through three rounds, indexed by
 * _timesThrough, before the end state disposes the pooled graphics.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.Extensions;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.MyWordBookReview
{
    [ProductFeature(Product.MyWordBookReview)]
    [ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.All)]
    public class MyWordBookReview : Activity
    {
        /// <summary>
        /// Size of each word's pool of reusable picture graphics, handed out by NextGraphicPointer
        /// in GameLoopFired.
        /// </summary>
        const int MaxObjectsFalling = 15;
        /// <summary>
        /// Number of wrapper graphics cycled through by _wrapperCounter, one per spawned object.
        /// </summary>
        const int MaxWrapperObjects = 20;
        /// <summary>
        /// Score that ends the game, and also the number of side counter markers created.
        /// </summary>
        const int MaxPoints = 20;
        /// <summary>
        /// X position shared by every side counter slot and by the shrink target of a correct
        /// picture.
        /// </summary>
        const int PointX = 732;
        /// <summary>
        /// Last round index: rounds run with _timesThrough 0, 1 and 2, so there are three.
        /// </summary>
        const int TotalTimesThrough = 2;
        /// <summary>
        /// Bounds for the drop interval: the first drop comes after 300 to 699, and GameLoopFired
        /// then sets 400 to 1099 on each tick.
        /// </summary>
        const int DropIntervalMin = 300;
        const int DropIntervalMax = 700;
        /// <summary>
        /// Duration passed to FallingObject.Shrink when a correct picture flies to the counter.
        /// </summary>
        const int TimeToShrink = 500;

        /// <summary>
        /// State ids matched by the State attributes and passed to StateManager.GoToState.
        /// </summary>
        protected const int IntroState = 1;
        protected const int GameState = 2;
        protected const int EndGameState = 3;

        #region Audio members

        private IAudio _backgroundSFX;

        private IAudio _incorrect;
        private IAudio _instruct6;
        private IAudio _correct;
        private IAudio _timeToReview;
        private IAudio _myWordBookReview;
        private IAudio _clickThePicture;
        /// <summary>
        /// Kept in the same order as _fallingObjectNames, so _timesThrough indexes the current
        /// target word's audio.
        /// </summary>
        private List<IAudio> _fallingObjectAudios;
        /// <summary>
        /// One prompt per word, built from Instruct5, the word and Instruct5b, indexed the same way
        /// as _fallingObjectAudios.
        /// </summary>
        private List<AudioSequence> _instruct5s;

        #endregion

        #region Graphics members

        private IAnimation _sceneBackgroundAnimation;
        private IGraphic _sceneBackgroundStatic;
        private IGraphic _splashScreen;
        /// <summary>
        /// Markers shown on the side, one per point, with the list index equal to the point's slot.
        /// </summary>
        private List<IGraphic> _sideCounterPoints;
        private List<IGraphic> _poolOfWrappers;
        /// <summary>
        /// Only a temporary inside Init; afterwards it still refers to the last word's list.
        /// </summary>
        private List<IGraphic> _fallingObjectGraphics;

        #endregion

        #region Non-Visual Members

        /// <summary>
        /// Objects currently falling or shrinking; the drop and shrink handlers remove finished
        /// ones, and NextStep and EndGame_State empty the list.
        /// </summary>
        private List<FallingObject> _fallingObjects;

        /// <summary>
        /// Per word, its pool of MaxObjectsFalling graphics and the index of the next one to hand
        /// out.
        /// </summary>
        private Dictionary<string, InitializedFallingGraphics> _initializedFallingGraphics;

        private IActivityTimer _gameLoopTimer;
        private IActivityTimer _nextStepTimer;

        private Scene _sceneEnum;
        private string _sceneName;
        private string[] _fallingObjectNames;
        private string _currentFallingObjectName;
        private string _pointCounterName;

        /// <summary>
        /// Current round and also the index of the current target word; NextStep resets it to 0
        /// when the game ends.
        /// </summary>
        private int _timesThrough;
        /// <summary>
        /// Correct presses across all rounds, capped at MaxPoints.
        /// </summary>
        private int _points;
        private int _wrapperCounter;

        /// <summary>
        /// Set on entering the end state, so a later NextStep from the round timer or a shrink does
        /// not request the end state again.
        /// </summary>
        private bool _enteredEndGameState;

        #endregion

        #region Unit Test Accessors

        /// <summary>
        /// Read-only views of private state for test subclasses.
        /// </summary>
        protected List<FallingObject> test_fallingObjects
        {
            get { return _fallingObjects; }
        }

        protected int test_points
        {
            get { return _points; }
        }

        #endregion

        //The correct items to use for each dataset:
        private readonly string[][] _allCorrects =
            {
                new[] {"bird", "cat", "dog", "duck", "fish"}, //Animals
                new[] {"bread", "butter", "eggs", "meat", "milk"}, //Food
                new[] {"baby", "brother", "dad", "mom", "sister"}, //Family
                new[] {"bathroom", "bed", "door", "lamp", "window"}, //At Home
                new[] {"dress", "pants", "shirt", "shoes", "socks"}, //Clothes
                new[] {"ears", "eyes", "hair", "mouth", "nose"}, //Body
                new[] {"airplane", "bus", "car", "train", "truck"}, //Vehicles
                new[] {"board", "computer", "desk", "shelves", "teacher"}, //At School
                new[] {"bench", "tree", "swing", "trashcan", "ball"}, //On the Playground
                new[] {"bear", "elephant", "lion", "monkey", "zebra"}, //Zoo
                new[] {"chicken", "cow", "horse", "pig", "sheep"}, //Farm
                new[] {"apple", "grapes", "lemon", "orange", "peach"}, //Fruit
                new[] {"boy", "busdriver", "doctor", "girl", "police"}, //People
                new[] {"chair", "fridge", "oven", "sink", "table"}, //Kitchen
                new[] {"coat", "hat", "pajamas", "shorts", "sweater"}, //Clothes 2
                new[] {"arms", "feet", "hand", "head", "legs"}, //Body 2
                new[] {"bike", "boat", "helicopter", "motorcycle", "van"}, //Vehicles 2
                new[] {"book", "crayon", "paper", "pen", "pencil"}, //At School 2
                new[] {"baseball", "fence", "grass", "soccerball", "slide"}, //Playground 2
                new[] {"bug", "butterfly", "lizard", "snake", "spider"}, //Small Animals
                new[] {"mountain", "river", "lake", "forest", "map"}, //In the World
                new[] {"rain", "snow", "cloud", "sun", "wind"}, //Weather
                new[] {"library", "postoffice", "hospital", "firestation", "restaurant"}, //Places
                new[] {"fingers", "chin", "elbow", "eyebrow", "shoulder"}, //Body 3
                new[] {"title", "illustrator", "author", "pages", "picture"} //Bookshelf
            };

        /// <summary>
        /// Index returned by the previous ChooseRandomNumber call; -1 lets any first pick through.
        /// </summary>
        private int _prevChosenNumber = -1;

        public MyWordBookReview(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }

        protected override void Init()
        {
            _initializedFallingGraphics = new Dictionary<string, InitializedFallingGraphics>();

            // DataSet is 1-based, so DataSet 1 selects the first row; the in-place shuffle decides
            // which words become the targets of rounds 0, 1 and 2.
            _fallingObjectNames = _allCorrects[DataSet - 1];
            _fallingObjectNames.Shuffle(RandomFactory);
            foreach (var fallingObjectName in _fallingObjectNames)
            {
                // A fresh list per word holding MaxObjectsFalling copies of that word's picture,
                // 15 with the current constant.
                _fallingObjectGraphics = new List<IGraphic>();
                for (var i = 0; i < MaxObjectsFalling; i++)
                {
                    _fallingObjectGraphics.Add(InitializeGraphic(fallingObjectName, null, false, true));
                }
                _initializedFallingGraphics[fallingObjectName] = new InitializedFallingGraphics(
                    _fallingObjectGraphics);
            }
        }

        #region Intro

        [State(IntroState)]
        public void Intro_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _splashScreen = InitializeGraphic("SplashScreen", null, false, true);
                    _myWordBookReview = InitializeAudio("MyWordBookReview", AudioType.Sfx,
                                                        AudioRequirement.Optional,
                                                        true);
                    break;
                case 1:
                    // The marker list is created here because InitGraphics, called below, adds to
                    // it.
                    _points = 0; //if this was a restared activity, start points back over

                    _sideCounterPoints = new List<IGraphic>();
                    var sceneSetNames = new[] {"coconut", "waterfall", "volcano"};
                    // Dataset 1 always uses the waterfall scene; every other dataset picks index 0
                    // to 2 at random.
                    _sceneName = DataSet == 1 ? sceneSetNames[1] :
                        sceneSetNames[RandomFactory.Next(0, 3)];

                    // Each scene supplies a wrapper graphic for falling objects, a side marker
                    // graphic, a background and a looping ambient sound.
                    switch (_sceneName)
                    {
                        case "coconut":
                            _sceneEnum = Scene.Coconut;
                            InitGraphics("coconut", "coconut_small", "bg_coconut");
                            _backgroundSFX = InitializeAudio("coconutSFX", AudioType.Ambience, AudioRequirement.Optional, true);
                            break;
                        case "waterfall":
                            _sceneEnum = Scene.Waterfall;
                            InitGraphics("bubble", "fish_small", "waterfall_anim");
                            _backgroundSFX = InitializeAudio("waterfallSFX", AudioType.Ambience, AudioRequirement.Optional, true);
                            break;
                        case "volcano":
                            _sceneEnum = Scene.Volcano;
                            InitGraphics("lava_rock", "lava", "volcano_anim");
                            _backgroundSFX = InitializeAudio("volcanoSFX", AudioType.Ambience, AudioRequirement.Optional, true);
                            break;
                    }
                    break;
                case 2:
                    _splashScreen.Location = Point.Origin;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_myWordBookReview, false));
                    break;
                case 3:
                    _sceneBackgroundStatic.Location = new Point(0, 0);

                    AudioManager.PlaySfx(_backgroundSFX, 0.75f, true);

                    // Only waterfall and volcano have an animation; for coconut it is null.
                    if (_sceneName == "waterfall" || _sceneName == "volcano")
                    {
                        if (_sceneBackgroundAnimation != null)
                        {
                            _sceneBackgroundAnimation.Loop = true;
                            _sceneBackgroundAnimation.Play(true);
                        }
                    }

                    if (_sceneBackgroundStatic != null)
                    {
                        if (_sceneEnum == Scene.Volcano)
                        {
                            _sceneBackgroundStatic.Location = new Point(0, 0);
                            // The volcano animation sits 143 to the right of the static backdrop,
                            // while the waterfall animation is aligned with it.
                            _sceneBackgroundAnimation.Location = new Point(143, 0);
                        }
                        else if (_sceneEnum == Scene.Waterfall)
                        {
                            _sceneBackgroundStatic.Location = new Point(0, 0);
                            _sceneBackgroundAnimation.Location = new Point(0, 0);
                        }
                    }
                    StateManager.GoToState(GameState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Game Loop

        [State(GameState)]
        public void Game_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Per-round audio is loaded here; the loop keeps _fallingObjectAudios and
                    // _instruct5s in the same order as _fallingObjectNames.
                    _fallingObjects = new List<FallingObject>();
                    _incorrect = InitializeAudio("Wrong", AudioType.Ambience, AudioRequirement.Optional, true);
                    _timeToReview = InitializeAudio("It'sTimeToReview", AudioType.Instruction, AudioRequirement.Optional, true);
                    _clickThePicture = InitializeAudio("ClickThePicture", AudioType.Instruction, AudioRequirement.Optional, true);
                    _correct = InitializeAudio("Correct", AudioType.Ambience, AudioRequirement.Optional, true);

                    _instruct5s = new List<AudioSequence>();
                    _fallingObjectAudios = new List<IAudio>();
                    
                    foreach (var fallingObjectName in _fallingObjectNames)
                    {
                        var fallingObjectAudio = InitializeAudio(fallingObjectName, AudioType.Sfx,
                         AudioRequirement.Optional, true);
                        _fallingObjectAudios.Add(fallingObjectAudio);

                        var instruct5Audio = InitializeAudioSequence
                            (
                                InitializeAudio("Instruct5", AudioType.Instruction, AudioRequirement.AnyAvailable, true)
                                , fallingObjectAudio
                                , InitializeAudio("Instruct5b", AudioType.Instruction, AudioRequirement.AnyAvailable, true)
                            );
                        _instruct5s.Add(instruct5Audio);
                    }
                    
                    _instruct6 = InitializeAudio("Instruct6", AudioType.Instruction, AudioRequirement.Optional, true);
                    break;
                case 1:
                    // The review reminder is spoken only for the first dataset.
                    if (DataSet == 1)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_timeToReview, false));
                    }
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickThePicture, false));
                    // First drop after 300 to 699, since Next(400) yields 0 to 399; the timer is
                    // created here but started only in interaction 4.
                    _gameLoopTimer = InitializeActivityTimer(
                        RandomFactory.Next(400) + DropIntervalMin,
                        GameLoopFired, true);

                    // Round time limit; when it fires, NextStepFired ends the round whatever the
                    // score.
                    _nextStepTimer = InitializeActivityTimer(30000,
                                                             NextStepFired, false);
                    break;
                case 3:
                    // The prompt naming the current round's target word.
                    StateManager.WaitFor(AudioManager.Play(_instruct5s[_timesThrough], false));
                    break;
                case 4:
                    // The round prompt is recorded as the last instruction, then input is enabled
                    // and both timers start, so pictures only begin falling after the prompt has
                    // played.
                    AudioManager.SetLastInstruction(_instruct5s[_timesThrough]);
                    EnableUserInput(15000, false);
                    _gameLoopTimer.Start();
                    _nextStepTimer.Start();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region End Game

        [State(EndGameState)]
        public void EndGame_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The flag is set first so NextStep calls that arrive during teardown do not
                    // go back into this state.
                    _enteredEndGameState = true;
                    DisableUserInput(true);
                    // Active objects, the wrapper pool and every pooled word picture are disposed,
                    // since the game does not use them after this point.
                    foreach (var fo in _fallingObjects)
                    {
                        fo.Dispose();
                    }
                    _fallingObjects.Clear();
                    foreach (var fw in _poolOfWrappers)
                    {
                        fw.Dispose();
                    }
                    foreach (var initializedFallingGraphics in _initializedFallingGraphics)
                    {
                        foreach (var initializedGraphic in initializedFallingGraphics.Value.InitializedGraphics)
                        {
                            initializedGraphic.Dispose();
                        }
                    }
                    break;
                case 1:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow();

                    // Playing Instruct6 triggers the Let's Go highlight through
                    // AudioManager_AudioStarted.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6, false));
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Class Methods.

        /// <summary>
        /// Initializes the background and side point counter graphics.
        /// </summary>
        /// <param name="fallingObject">The graphics tag for whatever the falling object is.</param>
        /// <param name="point">The graphics tag for whatever the point marker sprite is on the side.</param>
        /// <param name="bg">The graphics tag for the background media.</param>
        protected void InitGraphics(string fallingObject, string point, string bg)
        {
            // Relies on _sideCounterPoints already existing; Intro_State creates it just before
            // calling this.
            _poolOfWrappers = new List<IGraphic>();

            _currentFallingObjectName = fallingObject;
            _pointCounterName = point;

            // For the animated scenes the static image is named by the scene rather than by the bg
            // tag; an unknown tag is logged, loaded as a static image, and the animation field is
            // left unchanged.
            switch (bg)
            {
                case "bg_coconut":
                    _sceneBackgroundStatic = InitializeGraphic(bg, null, false, true);
                    _sceneBackgroundAnimation = null;
                    break;
                case "volcano_anim":
                    _sceneBackgroundStatic = InitializeGraphic("volcano", null, false, true);
                    _sceneBackgroundAnimation = InitializeAnimation(bg, null, true);
                    break;
                case "waterfall_anim":
                    _sceneBackgroundStatic = InitializeGraphic("waterfall", null, false, true);
                    _sceneBackgroundAnimation = InitializeAnimation(bg, null, true);
                    break;
                default:
                    LoggingManager.Warning("unexpected background media name: " + bg);
                    _sceneBackgroundStatic = InitializeGraphic(bg, null, false, true);
                    break;
            }

            // Creates all MaxPoints markers up front; IncrementSidePointCounterGraphics later
            // positions them one by one.
            for (var i = 0; i < MaxPoints; i++)
            {
                _sideCounterPoints.Add(InitializeGraphic(_pointCounterName, null, false, true));
            }

            FillWrapperPool();
        }

        /// <summary>
        /// Tops off the pool of wrapper objects allocated for falling objects onto the activity.
        /// </summary>
        private void FillWrapperPool()
        {
            // Refills only when the pool is at most half full, 10 or fewer with the current
            // constant, and then tops it up to MaxWrapperObjects; the new empty pool from
            // InitGraphics gets all 20.
            if (_poolOfWrappers.Count > MaxWrapperObjects/2)
            {
                return;
            }
            for (var i = _poolOfWrappers.Count; i < MaxWrapperObjects; i++)
            {
                _poolOfWrappers.Add(InitializeGraphic(_currentFallingObjectName, null, false, true));
            }
        }

        /// <summary>
        /// Increments the index of the next wrapper graphic to use, and resets the index to zero when the graphic would
        /// index out of bounds of the wrapper pool.
        /// </summary>
        private void IncrementWrapperCounter()
        {
            // Wraps to 0 so _wrapperCounter always indexes a valid wrapper, reusing them in turn.
            _wrapperCounter++;
            if (_wrapperCounter >= MaxWrapperObjects)
            {
                _wrapperCounter = 0;
            }
        }

        /// <summary>
        /// Selects a random number to use as an index of the falling object graphics list.
        /// </summary>
        /// <returns>
        /// The random number.
        /// </returns>
        private int ChooseRandomNumber()
        {
            int randomNumber;
            do
            {
                // Draws 0 to Length + 1 and maps the two extra values to the target index, so the
                // target is favored. Example: with five words, a draw of 5 or 6 becomes
                // _timesThrough, giving the target 3 of 7 chances before the repeat rule.
                randomNumber = RandomFactory.Next(0, _fallingObjectNames.Length + 2);
                if (randomNumber >= _fallingObjectNames.Length)
                {
                    randomNumber = _timesThrough;
                }
            } while (randomNumber == _prevChosenNumber);

            _prevChosenNumber = randomNumber;

            return randomNumber;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Randomly creates one of the falling objects, which then makes a call to its drop function to move
        /// down the screen to be pressed.
        /// </summary>
        /// <param name="sender">
        /// The event raiser.
        /// </param>
        /// <param name="e">
        /// The event data for a Activity Timer.
        /// </param>
        protected void GameLoopFired(object sender, ActivityTimerEventArgs e)
        {
            //Alter the gameLoop timer interval to add some randomness to the play.
            _gameLoopTimer.Interval = RandomFactory.Next(DropIntervalMax) + DropIntervalMax - DropIntervalMin;

            //Firstly randomize thwo object to drop.
            var randomNumber = ChooseRandomNumber();

            // The chosen word's graphic pool and its next index; the pointer is advanced below
            // with MaxObjectsFalling as its bound.
            var initializedGraphics = _initializedFallingGraphics[_fallingObjectNames[randomNumber]].InitializedGraphics;
            var nextGraphicIndex =
                _initializedFallingGraphics[_fallingObjectNames[randomNumber]].NextGraphicPointer;

            // Each object pairs the next picture of the chosen word with the next wrapper from the
            // pool.
            var fo = new FallingObject(initializedGraphics[nextGraphicIndex],
                                       _poolOfWrappers[_wrapperCounter],
                                       _sceneEnum,
                                       RandomFactory);

            _initializedFallingGraphics[_fallingObjectNames[randomNumber]].
                IncrementNextGraphicPointer(MaxObjectsFalling);
            IncrementWrapperCounter();
            // An index equal to _timesThrough is the current round's target word.
            if (randomNumber == _timesThrough)
            {
                fo.Correct = true;
            }

            // The object is added to the active list before dropping, and Drop is given that list.
            _fallingObjects.Add(fo);
            fo.Pressed += FallingObject_Pressed; //When the falling object is pressed.
            fo.DropCompleted += FallingObject_DropCompleted; //When the falling object reaches the bottom of the screen.
            fo.Enable();
            fo.Drop(_fallingObjects, _sceneEnum);
        }

        protected void NextStepFired(object sender, ActivityTimerEventArgs e)
        {
            // On the round timeout, the marker for the latest point, slot _points - 1, is placed
            // now so it shows even if that picture's shrink has not completed.
            if (_points > 0)
            { 
                IncrementSidePointCounterGraphics(_points - 1);
            }
            NextStep();
        }

        /// <summary>
        /// A helping method to handle stopping the timers before restarting the timers or exiting it.
        /// </summary>
        protected void NextStep()
        {
            // Both timers stop first so no drop or second timeout fires while the state changes.
            _gameLoopTimer.Stop();
            _nextStepTimer.Stop();
            _timesThrough++;
            // The game ends after the third round, once _timesThrough passes 2, or when the score
            // reaches MaxPoints; the round index is reset to 0.
            if (_timesThrough > TotalTimesThrough || _points >= MaxPoints)
            {
                _timesThrough = 0;
                if (!_enteredEndGameState)
                {
                    StateManager.GoToState(EndGameState);
                }                
            }
            else
            {
                // Otherwise every active object is reset, hidden and unmarked so nothing from the
                // old round counts as correct, then the state returns to GameState to prompt the
                // next target.
                foreach (var fo in _fallingObjects)
                {
                    fo.ResetContainerSize();
                    fo.Invisible();
                    fo.Correct = false;
                }
                _fallingObjects.Clear();
                if (!_enteredEndGameState)
                {
                    StateManager.GoToState(GameState, EndGameState);
                }                
            }
        }

        /// <summary>
        /// Event handler for when the falling object sprite has reached the bottom of the screen.
        /// Sets the visibility of the falling object to False.
        /// </summary>
        /// <param name="sender">
        /// The event raiser.
        /// </param>
        /// <param name="e">
        /// Any EventArgs provided with the event raiser.
        /// </param>
        protected void FallingObject_DropCompleted(object sender, EventArgs e)
        {
            // Missed pictures are taken off the active list and returned to a hidden, unmarked,
            // normal-size state.
            var fo = (FallingObject) sender;
            _fallingObjects.Remove(fo);
            fo.ResetContainerSize();
            fo.Invisible();
            fo.Correct = false;

            fo.Pressed -= FallingObject_Pressed;
                //Make sure that it is unsubscribed from the event handler.
        }

        /// <summary>
        /// Event handler for when the FallingObject sprite is pressed.
        /// 
        /// If the user clicked on the correct object, then the "correct" ambience audio clip is played along with the
        /// object's instruction audio, the object is shrunk to fly into the points container, and a point is
        /// achieved.  Once 20 points are achieved, the scene timers are stopped and the activity reaches
        /// a state of victory (it auto-transitions to the next activity).
        /// 
        /// If the user clicked on the wrong object, then the "incorrect" ambience audio clip is played along with the
        /// object's instruction audio, and nothing else happens.
        /// </summary>
        /// <param name="sender">
        /// The event raiser, which should be an instance of the FallingObject class.
        /// </param>
        /// <param name="e">
        /// Any EventArgs provided with the event raiser.
        /// </param>
        protected void FallingObject_Pressed(object sender, PressEventArgs e)
        {
            ((FallingObject) sender).Disable();
            // The object is disabled first so one picture cannot score or play feedback twice.
            var fo = sender as FallingObject;
            if ((fo != null) && (fo.Correct))
            {
                // Both the correct and the wrong feedback name the round's target word, not the
                // pressed picture.
                AudioManager.Play(
                    new AudioSequence(_correct, _fallingObjectAudios[_timesThrough]),
                    false);
                fo.ShrinkCompleted += FallingObject_ShrinkCompleted;
                // PointValue is the score before incrementing, i.e. the slot this point fills, and
                // the shrink target uses the same formula as IncrementSidePointCounterGraphics.
                // Example: with 3 points a coconut or waterfall picture flies to y 494 and a
                // volcano one to y 428.
                fo.PointValue = _points;
                switch (_sceneEnum)
                {
                    case Scene.Coconut:
                    case Scene.Waterfall:
                        fo.Shrink(new Point(PointX, 569 - 25 * _points), TimeToShrink);
                        break;
                    case Scene.Volcano:
                        fo.Shrink(new Point(PointX, 491 - 21 * _points), TimeToShrink);
                        break;
                    default:
                        break;
                }
                // The cap keeps _points within the 20 marker slots.
                _points++;
                if (_points > MaxPoints)
                {
                    _points = MaxPoints;
                }

                // For the final point the marker is placed at once, without waiting for the shrink
                // to complete.
                if (_points >= MaxPoints)
                {
                    IncrementSidePointCounterGraphics(fo.PointValue);
                }
            }
            else
            {
                // A wrong press only plays feedback; the disabled picture keeps falling until its
                // drop completes.
                AudioManager.Play(
                    new AudioSequence(_incorrect, _fallingObjectAudios[_timesThrough]),
                    false);
            }
        }

        protected void FallingObject_ShrinkCompleted(object sender, EventArgs e)
        {
            var fo = sender as FallingObject;
            // The finished picture leaves the active list, is hidden and reset, and its marker is
            // placed at the slot stored in PointValue.
            if (_fallingObjects != null)
            {
                _fallingObjects.Remove(fo);
            }

            if (fo != null)
            {
                fo.ResetContainerSize();
                fo.Invisible();
                fo.Correct = false;

                fo.Pressed -= FallingObject_Pressed;

                IncrementSidePointCounterGraphics(fo.PointValue);
            }

            // Round 0 ends at 7 points, round 1 at 14, and any round at MaxPoints; otherwise the
            // round lasts until its timer fires.
            if (_points >= MaxPoints || (_points >= 7 && _timesThrough == 0) || (_points >= 14 && _timesThrough == 1))
            {
                NextStep();
            }
        }

        /// <summary>
        /// In charge of displaying the pointCounterObjects so that the user knows how many points it takes
        /// to win.
        /// </summary>
        /// <param name="pointValue">
        /// The point's index, and tells us where to display it on the side of the screen.
        /// </param>
        private void IncrementSidePointCounterGraphics(int pointValue)
        {
            // Slots stack upward from the bottom. Example: slot 19 is placed at y 94 in the
            // coconut and waterfall scenes and at y 92 in the volcano scene.
            switch (_sceneEnum)
            {
                case Scene.Coconut:
                case Scene.Waterfall:
                    // Values past the last marker are ignored, so slot numbers of 20 or more do
                    // nothing.
                    if (pointValue < _sideCounterPoints.Count)
                    {
                        _sideCounterPoints[pointValue].Location = new Point(PointX, 569 - 25*pointValue);
                    }
                    break;
                case Scene.Volcano:
                    if (pointValue < _sideCounterPoints.Count)
                    {
                        _sideCounterPoints[pointValue].Location = new Point(PointX, 491 - 21*pointValue);
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// The Let's Go button on the nav bar is highlighted only while Instruct6 plays.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "Instruct6":
                    NavBar.Highlight(NavBarButton.LetsGo);
                    break;
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // Removes the Let's Go highlight when Instruct6 stops, then lets the base class handle
            // the event.
            switch (e.AudioRecord.Name)
            {
                case "Instruct6":
                    NavBar.Unhighlight(NavBarButton.LetsGo);
                    break;
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        #region Dispose

        public override void Dispose()
        {
            // The timers exist only after GameState interaction 2 has run, hence the null checks.
            if (_gameLoopTimer != null)
            {
                _gameLoopTimer.Dispose();
            }
            if (_nextStepTimer != null)
            {
                _nextStepTimer.Dispose();
            }
            base.Dispose();
        }

        #endregion
    }
}
