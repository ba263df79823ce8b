/*
 * Runs a word-building activity as a numbered state machine. Each state method is called once per
 * interaction: StateManager.Interaction picks the step, WaitFor holds the step until an animation
 * or clip ends, and GoToInteraction and GoToState choose what runs next. After a splash screen,
 * the first runs (see PlayIntro) get an Introduction, where the child drags blue and red cars
 * behind matching engines, and then a Transition. Every run then goes through PracticeTutorial,
 * which assembles the first dataset word from syllable cars automatically, and PracticeTransition,
 * which merges the cars into one long train, says the word and advances _numTrainsFormed. Practice
 * then repeats with the child dragging each car in order until the words run out and EndOfActivity
 * plays; press and audio handlers share the placement counters with the states.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.CombinacionDeSilabasIntroduccion
{
    [ActivityVisibility(ReleaseLevel.Two, ReleaseVisibility.None)]
    [ProductFeature(Product.Espanol)]
    public partial class CombinacionDeSilabasIntroduccion : Activity
    {
        /// <summary>
        /// State ids.
        /// </summary>
        protected const int SplashScreen = 1;
        protected const int Introduction = 2;
        /// <summary>
        /// Entered from EngageCarOnPressEnded once every engage car sits on a target.
        /// </summary>
        protected const int Transition = 3;
        /// <summary>
        /// Entered from SplashScreen when PlayIntro is false, or from Transition after the
        /// introduction.
        /// </summary>
        protected const int PracticeTutorial = 4;
        /// <summary>
        /// Entered from PracticeTransition for each word after the first; the first word is always
        /// shown by PracticeTutorial instead.
        /// </summary>
        protected const int Practice = 5;
        protected const int PracticeTransition = 6;
        /// <summary>
        /// Reached only from PracticeTransition, once _numTrainsFormed reaches the dataset's word
        /// count.
        /// </summary>
        protected const int EndOfActivity = 7;

        /// <summary>
        /// Blue cars take _engageCars indices 0 to 2 and red cars 3 and 4, because Introduction
        /// adds all blue cars before any red one; the point arrays below depend on that order.
        /// </summary>
        protected const int NumBlueEngageCars = 3;
        protected const int NumRedEngageCars = 2;
        /// <summary>
        /// Each hit rectangle extends 150 by 150 from its target point, so blue target 0 spans x
        /// 285 to 435 and y 391 to 541; a dropped car is accepted when its screen center falls
        /// inside.
        /// </summary>
        private const int TargetRectangleWidth = 150;
        private const int TargetRectangleHeight = 150;
        private const int FontSize = 70;
        /// <summary>
        /// A car being pressed or demonstrated is raised to 5 so it draws above the resting cars at
        /// 3.
        /// </summary>
        private const int SelectedZIndex = 5;
        private const int InitialZIndex = 3;

        /// <summary>
        /// Resting start positions, indexed like _engageCars; the cars first appear 150 pixels
        /// lower and slide up to these.
        /// </summary>
        private readonly Point[] _initialEngageCarPoints = new[] { new Point(30, 18), new Point(330, 18), new Point(630, 18), new Point(180, 18), new Point(480, 18) }; // 0, 1, 2 blue cars. 3, 4 red cars.
        /// <summary>
        /// Blue slots form the lower row at y 391 and red slots the upper row at y 203, 133 pixels
        /// apart; a color's next car always goes to the slot indexed by how many cars of that color
        /// are already placed.
        /// </summary>
        private readonly Point[] _engageTargetPoints = new[] { new Point(285, 391), new Point(418, 391), new Point(551, 391), new Point(285, 203), new Point(418, 203) }; // 0, 1, 2 blue cars. 3, 4 red cars.
        /// <summary>
        /// Slot i is where practice car i waits, and PracticeTargetPoints[i] is where it must be
        /// dropped; each array holds three slots.
        /// </summary>
        protected Point[] PracticeInitialPoints = new[] { new Point(199, 173), new Point(399, 173), new Point(594, 173) };
        protected Point[] PracticeTargetPoints = new[] { new Point(307, 361), new Point(473, 361), new Point(639, 361) };
        private readonly Point _engageRedEnginePoint = new Point(50, 192);
        private readonly Point _engageBlueEnginePoint = new Point(50, 380);
        private readonly Point _iconLocation = new Point(307, 8);
        protected Point PracticeEnginePoint = new Point(15, 351);
        /// <summary>
        /// The merged train lands over the row of target slots, one pixel right of the first target
        /// point.
        /// </summary>
        protected Point LongTrainPoint = new Point(308, 361);

        private IAudio _instruct1;
        private IAudio _instruct1B;
        private IAudio _instruct1TimeOut;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct5TimeOut;
        private IAudio _endOfActivityAudio;
        private IAudio _letsGo;
        /// <summary>
        /// Whole-word clip; its Started and Stopped events highlight _targetWord.
        /// </summary>
        private IAudio _targetWordAudio;
        private IAudio _splashScreenAudio;
        private IAudio _trainClick;
        private IAudio _doorOpen;
        private IAudio _doorClose;
        private IAudio _popUp;
        private IAudio _trainLeave;
        /// <summary>
        /// Plays the word's elongated syllable clips back to back; rebuilt for each word by
        /// ResetCarsAndSyllables.
        /// </summary>
        private AudioSequence _targetWordAudioLong;
        /// <summary>
        /// Index i holds car i's syllable clip, so it lines up with _syllableTexts and
        /// _practiceCars.
        /// </summary>
        private List<IAudio> _syllableAudiosLong;

        private List<IText> _syllableTexts;
        private readonly List<IButtonSprite> _engageCars;
        private List<IButtonSprite> _practiceCars;
        private readonly List<IRectangleSprite> _engageRedTargets;
        private readonly List<IRectangleSprite> _engageBlueTargets;
        private List<IRectangleSprite> _practiceTargets;
        /// <summary>
        /// Shared scratch field that the hit tests and the setup loops overwrite on each use.
        /// </summary>
        private IRectangleSprite _target;

        /// <summary>
        /// The color counters also choose the next slot and hit rectangle for that color; the total
        /// ends the introduction when it reaches the car count.
        /// </summary>
        private int _engageCarsInRightLocation;
        private int _redEngageCarsInRightLocation;
        private int _blueEngageCarsInRightLocation;

        /// <summary>
        /// Index of the practice car being demonstrated or dragged, which equals the number already
        /// placed; reset to 0 for each word.
        /// </summary>
        private int _numPracticeCarsPlaced;
        /// <summary>
        /// Index into DatasetData.Words of the word being built; increased in PracticeTransition
        /// after each train leaves.
        /// </summary>
        private int _numTrainsFormed;

        /// <summary>
        /// Stays true until any engage car is pressed; while true, the end of instruct1b starts the
        /// automatic demonstration at Introduction interaction 10.
        /// </summary>
        private bool _introTutorial = true;

        private IGraphic _background;
        private IGraphic _railsTop;
        private IGraphic _railsMiddle;
        private IGraphic _railsBottom;
        private IGraphic _targetWordGraphic;
        private IGraphic _station;
        private IGraphic _blueEngine;
        private IGraphic _redEngine;
        private IGraphic _rightStationDoor;
        private IGraphic _leftStationDoor;
        private IGraphic _practiceEngine;
        private IGraphic _longTrain;
        private IGraphic _iconBackground;
        private IGraphic _splashScreen;
        private IText _targetWord;
        /// <summary>
        /// Color index 1 to 4 of the previous train, 0 before the first word; used so consecutive
        /// words differ in color.
        /// </summary>
        private int _prevColor;
        /// <summary>
        /// Distance from a practice car's corner to the press point, kept so the car doesn't jump
        /// under the pointer while dragged.
        /// </summary>
        private double _clickOffsetX;
        private double _clickOffsetY;

        /// <summary>
        /// When set, every word loads third and fourth syllable clips and texts and a four-clip
        /// sequence, whatever its NumSyllables says.
        /// </summary>
        protected bool SonidoDataset;
        protected CombinacionDeSilabasIntroduccionDatasetData DatasetData;

        /// <summary>
        /// Loads the dataset before anything else, then creates the readonly engage lists; the
        /// practice lists are recreated for every word by ResetCarsAndSyllables.
        /// </summary>
        public CombinacionDeSilabasIntroduccion(ActivityDependencies dependencies) : base(dependencies)
        {
            InitializeDatasetData();

            _engageCars = new List<IButtonSprite>();
            _engageBlueTargets = new List<IRectangleSprite>();
            _engageRedTargets = new List<IRectangleSprite>();
        }

        /// <summary>
        /// Called from the constructor, so an override in a subclass runs before that subclass's
        /// own constructor body.
        /// </summary>
        protected virtual void InitializeDatasetData()
        {
            var dynamicDataProvider =
                new CombinacionDeSilabasIntroduccionDataProvider(DynamicDataProvider);
            DatasetData =
                dynamicDataProvider.GetDatasetData(DataSet);
        }

        #region //Hooks for tests
        /// <summary>
        /// Read-only access for subclasses to the private counters and sprite lists.
        /// </summary>
        protected List<IButtonSprite> test_practiceCars { get { return _practiceCars; } }
        protected List<IButtonSprite> test_engageCars { get { return _engageCars; } }
        protected IGraphic test_blueEngine { get { return _blueEngine; } }
        protected IGraphic test_redEngine { get { return _redEngine; } }
        protected int test_redEngageCarsInRightLocation { get { return _redEngageCarsInRightLocation; } }
        protected int test_blueEngageCarsInRightLocation { get { return _blueEngageCarsInRightLocation; } }
        protected int test_numPracticeCarsPlaced { get { return _numPracticeCarsPlaced; } }
        protected List<IRectangleSprite> test_engageRedTargets { get { return _engageRedTargets; } }
        protected List<IRectangleSprite> test_engageBlueTargets { get { return _engageBlueTargets; } }
        protected List<IRectangleSprite> test_practiceTargets { get { return _practiceTargets; } }
        #endregion

        #region //States

        /// <summary>
        /// //Splash Screen
        /// </summary>
        [State(SplashScreen)]
        public void SplashScreen_State()
        {
            // Interaction 0 loads the splash and the shared scenery, 1 loads the sound effects and
            // waits for the splash audio, and 2 picks the next state.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _splashScreenAudio = InitializeAudio("splashScreenAudio", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _splashScreen = InitializeGraphic("splashScreen", null, false, true);
                    _splashScreen.Location = Point.Origin;

                    _background = InitializeGraphic("background", null, false, true);
                    _railsMiddle = InitializeGraphic("rails_middle", null, false, true);
                    _railsBottom = InitializeGraphic("rails_bottom", null, false, true);

                    // The top rails are used only by the introduction scene; Introduction
                    // positions them and PracticeTutorial disposes of them under the same
                    // PlayIntro check.
                    if (PlayIntro())
                    {
                        _railsTop = InitializeGraphic("rails_top", null, false, true);
                    }

                    break;
                case 1:
                    _popUp = InitializeAudio("popUp_sfx", AudioType.Sfx, AudioRequirement.Mandatory, true);
                    _doorClose = InitializeAudio("doorClose_sfx", AudioType.Sfx, AudioRequirement.Mandatory, true);
                    _doorOpen = InitializeAudio("doorOpen_sfx", AudioType.Sfx, AudioRequirement.Mandatory, true);
                    _trainClick = InitializeAudio("trainClick_sfx", AudioType.Sfx, AudioRequirement.Mandatory, true);
                    _trainLeave = InitializeAudio("trainDepart_sfx", AudioType.Sfx, AudioRequirement.Mandatory, true);

                    StateManager.WaitFor(AudioManager.Play(_splashScreenAudio));

                    break;
                case 2:
                    // PlayIntro is asked again here and must give the same answer as above, since
                    // Introduction uses _railsTop and expects it to be loaded.
                    StateManager.GoToState(PlayIntro() ? Introduction : PracticeTutorial);
                    break;
                default:
                    // Later interactions repeat, so the state stays parked until a GoToState call
                    // moves it on.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// //Introduction
        /// </summary>
        [State(Introduction)]
        public void Introduction_State()
        {
            int i;

            // Interactions 0 to 4 set up and slide in the engines and cars, 5 and 6 play the
            // instructions and enable dragging, and 7 onward fall to the default and repeat while
            // the child works; 10 and 11 are reached only through AudioManager_AudioStopped.
            switch (StateManager.Interaction)
            {
                case 0:
                    _redEngine = InitializeGraphic("introEngine_red", null, false, true);
                    _blueEngine = InitializeGraphic("introEngine_blue", null, false, true);

                    _background.Location = Point.Origin;
                    _railsMiddle.Location = Point.Origin;
                    _railsBottom.Location = Point.Origin;
                    // _railsTop exists here because this state runs only when PlayIntro returned
                    // true during the splash.
                    _railsTop.Location = Point.Origin;
                    _railsTop.ZIndex = 1;
                    _railsMiddle.ZIndex = 2;
                    _railsBottom.ZIndex = 3;
                    _redEngine.ZIndex = 1;
                    _blueEngine.ZIndex = 2;

                    // The splash is no longer needed once the introduction scene is in place.
                    _splashScreen.Dispose();
                    _splashScreenAudio.Dispose();
                    break;
                case 1:

                    //Instructions
                    _instruct1 = InitializeAudio("instruct1", AudioType.Audio, AudioRequirement.Mandatory, true);
                    _instruct1B = InitializeAudio("instruct1b", AudioType.Audio, AudioRequirement.Mandatory, true);
                    _instruct1TimeOut = InitializeAudio("instruct1TimeOut", AudioType.Audio, AudioRequirement.Mandatory, true);

                    // Blue car i gets the hit rectangle at _engageTargetPoints[i].
                    for (i = 0; i < NumBlueEngageCars; i++)
                    {
                        _engageCars.Add(InitializeButtonSprite("introCar_blue", "introCar_blue_hi", "introCar_blue_hi", null, true));

                        _target = InitializeRectangleSprite(new Rect(_engageTargetPoints[i].X,
                        _engageTargetPoints[i].Y,
                        TargetRectangleWidth,
                        TargetRectangleHeight), null);
                        _engageBlueTargets.Add(_target);
                    }

                    // Red targets start at index 3, right after the three blue points.
                    for (i = 0; i < NumRedEngageCars; i++)
                    {
                        _engageCars.Add(InitializeButtonSprite("introCar_red", "introCar_red_hi", "introCar_red_hi", null, true));

                        _target = InitializeRectangleSprite(new Rect(_engageTargetPoints[i + 3].X,
                        _engageTargetPoints[i + 3].Y,
                        TargetRectangleWidth,
                        TargetRectangleHeight), null);
                        _engageRedTargets.Add(_target);
                    }

                    break;

                case 2:
                    // Engines and cars start 150 pixels below their resting points, for example
                    // the blue engine at (50, 530), so the next two interactions can slide them
                    // up.
                    _blueEngine.Location = new Point(_engageBlueEnginePoint.X, _engageBlueEnginePoint.Y + 150);
                    _redEngine.Location = new Point(_engageRedEnginePoint.X, _engageRedEnginePoint.Y + 150);
                    for (i = 0; i < _engageCars.Count; i++)
                    {
                        _engageCars[i].Location = new Point(_initialEngageCarPoints[i].X, _initialEngageCarPoints[i].Y + 150);
                    }

                    break;


                case 3:
                    // Only the blue engine's move is waited on; both moves last 750 ms, so they
                    // finish together. The pop sound starts with the slide, not after it.
                    _redEngine.MoveTo(_engageRedEnginePoint, 750, EaseType.EaseOutCubic);
                    StateManager.WaitFor(_blueEngine.MoveTo(_engageBlueEnginePoint, 750, EaseType.EaseOutCubic));
                    AudioManager.PlaySfx(_popUp, 0.5f);
                    break;
                case 4:
                    // Every car's slide is handed to WaitFor, so the step waits on the car moves
                    // before instruct1 plays.
                    for (i = 0; i < _engageCars.Count; i++)
                    {
                        StateManager.WaitFor(_engageCars[i].MoveTo(_initialEngageCarPoints[i], 750, EaseType.EaseOutCubic));
                    }
                    AudioManager.PlaySfx(_popUp, 0.5f);
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;

                case 6:
                    // Press handlers and dragging are wired only now, after the instructions, so
                    // the child can't move cars during the entrance animation.
                    foreach (var engageCar in _engageCars)
                    {
                        engageCar.ZIndex = InitialZIndex;
                        engageCar.Enable();
                        engageCar.PressBegan += EngageCarOnPressBegan;
                        engageCar.PressEnded += EngageCarOnPressEnded;
                        engageCar.Dragging.IsEnabled = true;
                    }
                    EnableUserInput(15000);
                    // instruct1B is not waited on; when it ends, AudioManager_AudioStopped may
                    // jump to interaction 10 if no car was pressed.
                    AudioManager.Play(_instruct1B);
                    AudioManager.SetLastInstruction(_instruct1TimeOut);
                    break;
                case 10:
                    // Automatic demonstration: the blue car at index 2 moves into the first blue
                    // slot, and both counters advance as a successful drop would, so the child's
                    // next blue car goes to slot 1 and four more drops reach Transition.
                    UserInput.Disable();
                    _engageCars[2].ZIndex = InitialZIndex;

                    StateManager.WaitFor(_engageCars[2].MoveTo(_engageTargetPoints[0], 750, EaseType.None));
                    _blueEngageCarsInRightLocation++;
                    _engageCarsInRightLocation++;
                    break;
                case 11:
                    // The demonstrated car is disabled so it can't be dragged out of its slot; the
                    // others stay enabled from interaction 6.
                    _engageCars[2].Disable();
                    UserInput.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        /// <summary>
        /// //Transition
        /// </summary>
        [State(Transition)]
        public void Transition_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _instruct2 = InitializeAudio("instruct2", AudioType.Audio, AudioRequirement.Mandatory, true);
                    _instruct3 = InitializeAudio("instruct3", AudioType.Audio, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct2));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct3));
                    break;
                case 3:
                    // Every sprite drives 1000 pixels left over 2 seconds; only the blue engine's
                    // move is waited on, and all moves last the same time.
                    foreach (var engageCar in _engageCars)
                    {
                        engageCar.MoveTo(new Point(engageCar.Location.X - 1000, engageCar.Location.Y), 2000, EaseType.None);
                    }
                    AudioManager.PlaySfx(_trainLeave, 0.5f);
                    _redEngine.MoveTo(new Point(_engageRedEnginePoint.X - 1000, _engageRedEnginePoint.Y), 2000, EaseType.None);
                    StateManager.WaitFor(_blueEngine.MoveTo(new Point(_engageBlueEnginePoint.X - 1000, _engageBlueEnginePoint.Y), 2000, EaseType.None));
                    break;
                case 4:
                    // _instruct1 is loaded again by PracticeTutorial for syllable audio, so the
                    // introduction clip is released first.
                    _instruct1.Dispose();
                    _instruct2.Dispose();
                    _instruct3.Dispose();
                    foreach (var engageCar in _engageCars)
                    {
                        engageCar.Dispose();
                    }
                    // Emptied so the list no longer holds the disposed sprites.
                    _engageCars.Clear();
                    StateManager.GoToState(PracticeTutorial);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        /// <summary>
        /// //Practice Tutorial
        /// </summary>
        [State(PracticeTutorial)]
        public void PracticeTutorial_State()
        {
            // Automatic walkthrough of the first word in which the cars are never enabled.
            // Interactions 5 to 7 loop once per syllable to play it and highlight its text; 9 and
            // 10 loop again to slide each car to its slot, and 11 forms the train.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Without the introduction, the scenery hasn't been positioned yet, and
                    // instruct2b fills _instruct2 in place of the introduction's clip.
                    if (!PlayIntro())
                    {
                        _background.Location = Point.Origin;
                        _railsMiddle.Location = Point.Origin;
                        _railsBottom.Location = Point.Origin;
                        _railsMiddle.ZIndex = 2;
                        _railsBottom.ZIndex = 3;
                        _instruct2 = InitializeAudio("instruct2b", AudioType.Audio, AudioRequirement.Mandatory, true);
                    }

                    _iconBackground = InitializeGraphic("iconBackground", null, false, true);
                    _leftStationDoor = InitializeGraphic("station_door_left", null, false, true);
                    _rightStationDoor = InitializeGraphic("station_door_right", null, false, true);
                    _station = InitializeGraphic("station", null, false, true);

                    _station.Location = Point.Origin;
                    _leftStationDoor.Location = Point.Origin;
                    _rightStationDoor.Location = Point.Origin;

                    _station.ZIndex = 1;
                    _leftStationDoor.ZIndex = 1;
                    _rightStationDoor.ZIndex = 1;

                    // Builds cars, texts and audio for word _numTrainsFormed, which is 0 on this
                    // path.
                    ResetCarsAndSyllables();

                    //Initialize stuff for this state

                    _leftStationDoor.Opacity = 0;
                    _rightStationDoor.Opacity = 0;
                    _station.Opacity = 0;

                    _instruct4 = InitializeAudio("instruct4", AudioType.Audio, AudioRequirement.Mandatory, true);
                    break;
                case 1:

                    // _instruct1 now holds the first syllable's clip; interaction 6 swaps in the
                    // next syllable on each pass.
                    _instruct1 = InitializeAudio(DatasetData.Words[_numTrainsFormed].FirstSyllable, AudioType.Instruction, AudioRequirement.Mandatory, true);//Word 1
                    _leftStationDoor.FadeIn(500, 0);
                    _rightStationDoor.FadeIn(500, 0);
                    StateManager.WaitFor(_station.FadeIn(500, 0));
                    _splashScreen.Dispose();
                    _splashScreenAudio.Dispose();

                    break;

                case 2:
                    // With the introduction, the scenery already shows and the top rails are
                    // dropped; without it, instruct2b is played and waited on.
                    if (PlayIntro())
                    {
                        _railsTop.Dispose();
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct2));
                    }

                    _iconBackground.Location = _iconLocation;

                    // These handlers highlight the text at the same index as the playing clip;
                    // they are attached only to this word's clips.
                    foreach (var syllableAudio in _syllableAudiosLong)
                    {
                        syllableAudio.Started += SyllableAudiosOnStarted;
                        syllableAudio.Stopped += SyllableAudiosOnStopped;
                    }

                    SetPracticeCars();
                    break;

                case 3:
                    for (var i = 0; i < _practiceCars.Count; i++)
                    {
                        _practiceCars[i].MoveTo(PracticeInitialPoints[i], 750, EaseType.EaseOutCubic);
                    }

                    StateManager.WaitFor(_practiceEngine.MoveTo(PracticeEnginePoint, 750, EaseType.EaseOutCubic));
                    AudioManager.PlaySfx(_popUp, 0.5f);

                    break;

                case 4:
                    // Raises the car about to be demonstrated; counter is 0 here.
                    _practiceCars[_numPracticeCarsPlaced].ZIndex = SelectedZIndex;
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    _syllableTexts[_numPracticeCarsPlaced].HighlightAllText();

                    break;

                case 6:
                    _syllableTexts[_numPracticeCarsPlaced].UnHighlightAllText();
                    _numPracticeCarsPlaced++;
                    // For a three-syllable word the passes run with the counter at 0, 1 and 2;
                    // after the third the counter reaches 3, no clip is loaded, and interaction 7
                    // resets it to 0 for the car-sliding loop.
                    if (_numPracticeCarsPlaced < DatasetData.Words[_numTrainsFormed].NumSyllables)
                    {
                        if (_numPracticeCarsPlaced == 1)
                        {
                            _instruct1 = InitializeAudio(DatasetData.Words[_numTrainsFormed].SecondSyllable, AudioType.Instruction, AudioRequirement.Mandatory, true);//Word 2
                        }
                        else if (_numPracticeCarsPlaced == 2)
                        {
                            _instruct1 = InitializeAudio(DatasetData.Words[_numTrainsFormed].ThirdSyllable, AudioType.Instruction, AudioRequirement.Mandatory, true);//Word 3
                        }
                        else if (_numPracticeCarsPlaced == 3)
                        {
                            _instruct1 = InitializeAudio(DatasetData.Words[_numTrainsFormed].FourthSyllable, AudioType.Instruction, AudioRequirement.Mandatory, true);//Word 4
                        }
                    }

                    break;


                case 7:
                    // Jumping back to 5 replays the newly loaded syllable; once all syllables were
                    // heard the counter resets and 8 follows.
                    if (_numPracticeCarsPlaced < DatasetData.Words[_numTrainsFormed].NumSyllables)
                    {

                        StateManager.GoToInteraction(5);
                    }
                    else
                    {
                        _numPracticeCarsPlaced = 0;
                    }

                    break;

                case 8:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));//put your completed cars here
                    break;

                case 9:
                    // The car's slide lasts TotalTime times 1000, so it is paced by its elongated
                    // clip; the counter rises at once so interaction 10 can test for another car.
                    StateManager.WaitFor(AudioManager.Play(_syllableAudiosLong[_numPracticeCarsPlaced]));//Play audio
                    _practiceCars[_numPracticeCarsPlaced].MoveTo(PracticeTargetPoints[_numPracticeCarsPlaced], _syllableAudiosLong[_numPracticeCarsPlaced].TotalTime * 1000);
                    _numPracticeCarsPlaced++;
                    break;

                case 10:
                    AudioManager.PlaySfx(_trainClick, 0.5f);//Train click
                    // The click marks the car that just arrived; while cars remain, the next one
                    // is raised and 9 runs again.
                    if (_numPracticeCarsPlaced < DatasetData.Words[_numTrainsFormed].NumSyllables)
                    {
                        //Move the rest of the cars
                        _practiceCars[_numPracticeCarsPlaced].ZIndex = SelectedZIndex;

                        StateManager.GoToInteraction(9);
                    }
                    else
                    {
                        _numPracticeCarsPlaced = 0;
                    }

                    break;

                case 11:
                    // PracticeTransition forms the train from the cars now in their slots.
                    StateManager.GoToState(PracticeTransition);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        /// <summary>
        /// //Practice
        /// </summary>
        [State(Practice)]
        public void Practice_State()
        {
            // Runs for each word after the first: closes the doors that PracticeTransition opened,
            // rebuilds the sprites for the next word, slides them in, then hands control to the
            // press handlers, which move on to PracticeTransition.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Returns the doors to the origin they left when PracticeTransition slid them
                    // 200 pixels apart.
                    _leftStationDoor.MoveTo(Point.Origin, 750);
                    _rightStationDoor.MoveTo(Point.Origin, 750);
                    StateManager.WaitFor(Delay(250));
                    break;
                case 1:
                    AudioManager.PlaySfx(_doorClose, 0.5f);
                    StateManager.WaitFor(Delay(500));
                    break;
                case 2:
                    // The previous word's picture is released before ResetCarsAndSyllables
                    // replaces the field.
                    _targetWordGraphic.Dispose();     //Garbage Collection

                    ResetCarsAndSyllables();
                    // _numTrainsFormed is at least 1 here: the second word gets instruct5 with its
                    // own timeout clip, the third instruct6, and every later word instruct7, which
                    // the next step also uses as its own timeout clip.
                    if (_numTrainsFormed <= 1)
                    {
                        _instruct5 = InitializeAudio("instruct5", AudioType.Audio, AudioRequirement.Mandatory, true);
                        _instruct5TimeOut = InitializeAudio("instruct5TimeOut", AudioType.Audio, AudioRequirement.Mandatory, true);
                    }
                    else if (_numTrainsFormed == 2)
                    {
                        _instruct5 = InitializeAudio("instruct6", AudioType.Audio, AudioRequirement.Mandatory, true);
                    }
                    else
                    {
                        _instruct5 = InitializeAudio("instruct7", AudioType.Audio, AudioRequirement.Mandatory, true);
                    }

                    break;

                case 3:
                    SetPracticeCars();
                    break;

                case 4:
                    for (var i = 0; i < _practiceCars.Count; i++)
                    {
                        _practiceCars[i].MoveTo(PracticeInitialPoints[i], 750, EaseType.EaseOutCubic);
                    }

                    StateManager.WaitFor(_practiceEngine.MoveTo(PracticeEnginePoint, 750, EaseType.EaseOutCubic));
                    AudioManager.PlaySfx(_popUp, 0.5f);
                    break;

                case 5:
                    AudioManager.Play(_instruct5);
                    if (_numTrainsFormed <= 1)
                    {
                        AudioManager.SetLastInstruction(_instruct5TimeOut);
                    }
                    else
                    {
                        AudioManager.SetLastInstruction(_instruct5);
                    }
                    // Places the highlight graphic 5 pixels left and 6 up of its parent car.
                    foreach (var buttonSprite in _practiceCars)
                    {
                        buttonSprite.ZIndex = 2;
                        buttonSprite.ButtonHighlight.Location = new Point(-5, -6);
                    }
                    // Only the first car is enabled; CarOnPressEnded enables each next one, which
                    // lets that handler use _numPracticeCarsPlaced as the car index.
                    _practiceCars[0].Enable();

                    break;

                case 6:
                    HighlightableHelperMethods.StartFlashing(_practiceCars[0]);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// //Practice Transition
        /// </summary>
        [State(PracticeTransition)]
        public void PracticeTransition_State()
        {
            // Replaces the separate cars with one long train carrying the whole word: plays the
            // elongated syllables, drops the cars out of view, slides the train in, says the word,
            // opens the doors to show the picture, then sends the train away and disposes of the
            // word's sprites.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // The train starts 150 pixels below its resting point and rises in interaction
                    // 3.
                    _longTrain.Location = new Point(LongTrainPoint.X, LongTrainPoint.Y + 150);
                    _longTrain.ZIndex = 2;
                    // The whole word rides on the train, centered and raised 15 pixels like the
                    // syllable texts on the cars.
                    _targetWord.ChangeParentTo(_longTrain, false);
                    _targetWord.CenterOnParent();
                    _targetWord.Y -= 15;
                    StateManager.WaitFor(Delay(500));
                    break;
                case 1:
                    foreach (var practiceCar in _practiceCars)
                    {
                        practiceCar.ZIndex = 2;
                    }
                    StateManager.WaitFor(AudioManager.Play(_targetWordAudioLong));
                    break;

                case 2:
                    // Each car slides 150 pixels down from its slot, and every move is passed to
                    // WaitFor.
                    for (int i = 0; i < _practiceCars.Count; i++)
                    {
                        StateManager.WaitFor(_practiceCars[i].MoveTo(new Point(PracticeTargetPoints[i].X, PracticeTargetPoints[i].Y + 150), 750, EaseType.None));
                    }
                    break;

                case 3:
                    // The train rises into the row the cars just left.
                    _longTrain.MoveTo(LongTrainPoint, 750, EaseType.EaseOutCubic);
                    AudioManager.PlaySfx(_popUp, 0.5f);
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.Play(_targetWordAudio));
                    break;

                case 5:
                    // The picture has been hidden since ResetCarsAndSyllables; the doors slide 200
                    // pixels apart to reveal it.
                    _targetWordGraphic.Visible = true;
                    _leftStationDoor.MoveTo(new Point(_leftStationDoor.X - 200, _leftStationDoor.Y), 750);
                    AudioManager.PlaySfx(_doorOpen, 0.5f);
                    _rightStationDoor.MoveTo(new Point(_rightStationDoor.X + 200, _rightStationDoor.Y), 750);
                    StateManager.WaitFor(Delay(1500));
                    break;
                case 6:
                    AudioManager.PlaySfx(_trainLeave, 0.5f);
                    _practiceEngine.MoveTo(new Point(_practiceEngine.X - 1000, _practiceEngine.Y), 2000, EaseType.None);
                    StateManager.WaitFor(_longTrain.MoveTo(new Point(_longTrain.X - 1000, _longTrain.Y), 2000, EaseType.None));

                    break;

                case 7:
                    // The picture is kept and disposed of in Practice or left showing at the end.
                    foreach (var practiceCar in _practiceCars)
                    {
                        practiceCar.Dispose();
                    }
                    foreach (var text in _syllableTexts)
                    {
                        text.Dispose();
                    }
                    foreach (var practiceTarget in _practiceTargets)
                    {
                        practiceTarget.Dispose();
                    }
                    _longTrain.Dispose();
                    _practiceEngine.Dispose();
                    // Counted after the train leaves, so interaction 8 compares finished words
                    // with the word count: with four words, the fourth train makes it 4 and
                    // EndOfActivity follows.
                    _numTrainsFormed++;

                    break;

                case 8:
                    if (_numTrainsFormed < DatasetData.Words.Count)
                    {
                        StateManager.GoToState(Practice);
                    }
                    else
                    {
                        StateManager.GoToState(EndOfActivity);
                    }

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }



        /// <summary>
        /// //End of activity
        /// </summary>
        [State(EndOfActivity)]
        public void EndOfActivity_State()
        {
            switch (StateManager.Interaction)
            {
                // Closes the doors, waiting on the right one, before the closing praise plays.
                case 0:
                    DisableUserInput(true);
                    _endOfActivityAudio = InitializeAudio("perfecto", AudioType.Audio, AudioRequirement.Mandatory, true);
                    _letsGo = InitializeAudio("letsGo", AudioType.Instruction, AudioRequirement.Mandatory, true);

                    _leftStationDoor.MoveTo(Point.Origin, 750);
                    StateManager.WaitFor(_rightStationDoor.MoveTo(Point.Origin, 750));
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_endOfActivityAudio));
                    break;
                case 2:
                    // While letsGo plays, AudioManager_AudioStarted and AudioManager_AudioStopped
                    // flash the Replay button.
                    NavBar.EnableButton(NavBarButton.Replay, false);
                    NavBar.LegacyShow(false);
                    AudioManager.PlayInstruction(_letsGo);
                    break;
                case 3:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region //Event handlers
        /// <summary>
        /// Any press on an engage car cancels the automatic demonstration and cuts off instruction
        /// audio before raising the car.
        /// </summary>
        private void EngageCarOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            _introTutorial = false;
            AudioManager.InterruptAllAudio();
            var engageCar = sender as IButtonSprite;
            if (engageCar != null)
            {
                engageCar.ZIndex = SelectedZIndex;
            }
        }

        /// <summary>
        /// Finds the car by reference to get its index for the return point; a sender not in the
        /// list is ignored.
        /// </summary>
        private void EngageCarOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            IButtonSprite engageCar = null;
            int tempi = -1;
            for (var i = 0; i < _engageCars.Count; i++)
            {
                if (_engageCars[i] == sender)
                {
                    tempi = i;
                    engageCar = _engageCars[i];
                }
            }

            if (engageCar == null)
            {
                return;
            }
            // Disabled while it animates; re-enabled only if it is sent back.
            engageCar.Disable();

            if (IsEngageCarInsideTarget(engageCar))
            {
                // Color comes from the media name: "introCar_red" contains "red", the blue name
                // doesn't.
                if (engageCar.MediaName.Contains("red"))
                {
                    engageCar.MoveTo(
                        _engageTargetPoints[_redEngageCarsInRightLocation + 3], 250, EaseType.None);
                    _redEngageCarsInRightLocation++;
                    engageCar.ZIndex = InitialZIndex;
                    AudioManager.PlaySfx(_trainClick, 0.5f);
                }
                else
                {
                    engageCar.MoveTo(
                        _engageTargetPoints[_blueEngageCarsInRightLocation], 250, EaseType.None);
                    _blueEngageCarsInRightLocation++;
                    engageCar.ZIndex = InitialZIndex;
                    AudioManager.PlaySfx(_trainClick, 0.5f);
                }

                _engageCarsInRightLocation++;

                // With five cars in all, the fifth correct drop, counting a demonstrated one,
                // moves on to Transition.
                if (_engageCarsInRightLocation == _engageCars.Count)
                {
                    StateManager.GoToState(Transition);
                }
            }
            else
            {
                // A miss sends the car back to its own start point over 250 ms and lets it be
                // dragged again.
                engageCar.MoveTo(
                    _initialEngageCarPoints[tempi], 250, EaseType.None);
                engageCar.Enable();
                engageCar.ZIndex = InitialZIndex;
            }
        }

        /// <summary>
        /// Keeps the grab point under the pointer: pressing at (250, 200) on a car at (199, 173)
        /// gives offsets (51, 27), so a pointer at (300, 300) puts the car at (249, 273).
        /// </summary>
        private void CarOnPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            foreach (var practiceCar in _practiceCars)
            {
                if (practiceCar == sender)
                {
                    practiceCar.Location = new Point(pressEventArgs.Point.X - _clickOffsetX, pressEventArgs.Point.Y - _clickOffsetY);
                }
            }
        }

        /// <summary>
        /// Uses _numPracticeCarsPlaced rather than the sender as the car index, which matches
        /// because only that car is enabled. Disabling it and turning dragging off freezes the car
        /// until the outcome is applied.
        /// </summary>
        private void CarOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.InterruptAudio();
            _syllableTexts[_numPracticeCarsPlaced].UnHighlightAllText();
            _practiceCars[_numPracticeCarsPlaced].Disable();
            _practiceCars[_numPracticeCarsPlaced].Dragging.IsEnabled = false;
            _practiceCars[_numPracticeCarsPlaced].ZIndex = InitialZIndex;
            if (IsPracticeCarInsideTarget(_practiceCars[_numPracticeCarsPlaced]))
            {
                _practiceCars[_numPracticeCarsPlaced].Location = PracticeTargetPoints[_numPracticeCarsPlaced];
                AudioManager.PlaySfx(_trainClick, 0.5f);
                // After the last car is placed the counter equals the car count and
                // PracticeTransition starts.
                _numPracticeCarsPlaced++;
                if (_numPracticeCarsPlaced < _practiceCars.Count)
                {
                    _practiceCars[_numPracticeCarsPlaced].Enable();
                    HighlightableHelperMethods.StartFlashing(_practiceCars[_numPracticeCarsPlaced]);
                }
                else
                {
                    StateManager.GoToState(PracticeTransition);
                }
            }
            else
            {
                // A miss slides the car back to its start over 250 ms and makes it the enabled,
                // flashing car again.
                _practiceCars[_numPracticeCarsPlaced].MoveTo(
                    PracticeInitialPoints[_numPracticeCarsPlaced], 250, EaseType.None);
                _practiceCars[_numPracticeCarsPlaced].Enable();
                HighlightableHelperMethods.StartFlashing(_practiceCars[_numPracticeCarsPlaced]);
            }
        }

        /// <summary>
        /// Records the grab offset, plays the car's syllable and highlights its text, raises it and
        /// stops it flashing; the loop stops at the first match.
        /// </summary>
        private void CarOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            for (var i = 0; i < _practiceCars.Count; i++)
            {
                if (_practiceCars[i] == sender)
                {
                    _practiceCars[i].Dragging.IsEnabled = true;
                    _clickOffsetX = pressEventArgs.Point.X - _practiceCars[i].X;
                    _clickOffsetY = pressEventArgs.Point.Y - _practiceCars[i].Y;
                    AudioManager.Play(_syllableAudiosLong[i]);
                    _syllableTexts[i].HighlightAllText();
                    _practiceCars[i].ZIndex = SelectedZIndex;
                    HighlightableHelperMethods.StopFlashing(_practiceCars[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the clip by reference to highlight the text with the same index.
        /// </summary>
        private void SyllableAudiosOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            for (var i = 0; i < _syllableAudiosLong.Count; i++)
            {
                if (audioEventArgs.Audio == _syllableAudiosLong[i])
                {
                    _syllableTexts[i].HighlightAllText();
                    break;
                }
            }
        }

        /// <summary>
        /// Same lookup as the Started handler, removing the highlight.
        /// </summary>
        private void SyllableAudiosOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            for (var i = 0; i < _syllableAudiosLong.Count; i++)
            {
                if (audioEventArgs.Audio == _syllableAudiosLong[i])
                {
                    _syllableTexts[i].UnHighlightAllText();
                    break;
                }
            }
        }
        private void TargetWordAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _targetWord.UnHighlightAllText();
        }

        private void TargetWordAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            _targetWord.HighlightAllText();
        }

        /// <summary>
        /// Flashes the Replay button while letsGo plays.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "letsGo":
                    NavBar.StartFlashing(NavBarButton.Replay);
                    break;
            }
        }

        /// <summary>
        /// When instruct1b ends before any engage car was pressed, jumps to Introduction
        /// interaction 10 to demonstrate one move.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "letsGo":
                    NavBar.StopFlashing(NavBarButton.Replay);
                    break;

                case "instruct1b":
                    if (_introTutorial)
                    {
                        StateManager.GoToState(Introduction, 10);
                    }

                    break;
            }
        }
        #endregion

        /// <summary>
        /// Determine whether or not to Play the Intro, by default plays during the first few times through the activity
        /// Can be overidden for Activities with Unique Requirements i.e. AutoTutorials
        /// </summary>
        /// <returns></returns>
        public virtual bool PlayIntro()
        {
            // True while TimesThrough is 4 or less; at 5 the activity goes from the splash
            // straight to PracticeTutorial, skipping Introduction and Transition.
            return TimesThrough <= 4;
        }


        /// <summary>
        /// Puts a fresh word's sprites 150 pixels below their final spots for the slide-up that
        /// follows. Syllable text i is parented to car i, centered and raised 15 pixels, so the
        /// text list must hold at least as many items as there are cars.
        /// </summary>
        private void SetPracticeCars()
        {
            _targetWordGraphic.Location = _iconLocation;
            _practiceEngine.Location = new Point(PracticeEnginePoint.X, PracticeEnginePoint.Y + 150);
            _practiceEngine.ZIndex = 2;
            for (int i = 0; i < _practiceCars.Count; i++)
            {
                _syllableTexts[i].ChangeParentTo(_practiceCars[i], false);
                _syllableTexts[i].CenterOnParent();
                _syllableTexts[i].Y -= 15;
                _practiceCars[i].Location = new Point(PracticeInitialPoints[i].X, PracticeInitialPoints[i].Y + 150);
            }
        }

        /// <summary>
        /// Rebuilds every per-word list, plus the long train, engine, texts, audio and picture, for
        /// DatasetData.Words[_numTrainsFormed], and picks a train color unlike the previous one.
        /// </summary>
        private void ResetCarsAndSyllables()
        {
            _numPracticeCarsPlaced = 0;
            _syllableTexts = new List<IText>();
            _syllableAudiosLong = new List<IAudio>();
            _practiceCars = new List<IButtonSprite>();
            _practiceTargets = new List<IRectangleSprite>();


            // A repeat of the last color is bumped up by one, or wrapped to 1 from 4: with
            // previous 2, a draw of 2 becomes 3; with previous 4, a draw of 4 becomes 1. With
            // _prevColor at 0 the first draw is kept.
            var rand = RandomFactory.Next(1, 5);
            if (rand == _prevColor && rand < 4)
            {
                rand++;
            }
            else if (rand == _prevColor)
            {
                rand = 1;
            }
            _prevColor = rand;

            // One car and one target rectangle per syllable; car i's target uses
            // PracticeTargetPoints[i - 1] because the loop counts from 1.
            for (var i = 1; i <= DatasetData.Words[_numTrainsFormed].NumSyllables; i++)
            {
                // Create a button highlight graphic for purpose of button highlight.  It's not drawn, but attachd to the car
                var car = InitializeButtonSprite(GetColorOfTrain(rand) + "Car", null, GetColorOfTrain(rand) + "Car");
                // _prevColor already equals rand here, so the highlight matches the car's color.
                car.ButtonHighlight = InitializeGraphic(GetColorOfTrain(_prevColor) + "Car_hi", null, false, true); //not drawing because of this
                car.ButtonHighlight.ChangeParentTo(car, false);
                car.ButtonHighlight.Visible = false;

                // Handlers are attached for every word, but only the cars Practice enables receive
                // presses.
                car.PressBegan += CarOnPressBegan;
                car.PressEnded += CarOnPressEnded;
                car.PressMoved += CarOnPressMoved;

                _practiceCars.Add(car);
                _target = InitializeRectangleSprite(new Rect(PracticeTargetPoints[i - 1].X,
                PracticeTargetPoints[i - 1].Y,
                TargetRectangleWidth, TargetRectangleHeight), null);
                _practiceTargets.Add(_target);
            }

            //Always syllable 1 and 2
            _syllableTexts.Add(InitializeText(DatasetData.Words[_numTrainsFormed].FirstSyllable, FontSize));
            _syllableTexts.Add(InitializeText(DatasetData.Words[_numTrainsFormed].SecondSyllable, FontSize));

            _syllableAudiosLong.Add(
                InitializeAudio(DatasetData.Words[_numTrainsFormed].FirstSyllableAudioElong, AudioType.Instruction,
                    AudioRequirement.Mandatory, true));
            _syllableAudiosLong.Add(
                InitializeAudio(DatasetData.Words[_numTrainsFormed].SecondSyllableAudioElong, AudioType.Instruction,
                    AudioRequirement.Mandatory, true));


            // This path loads four clips and texts whatever NumSyllables says and uses the
            // two-syllable train. If it is off and NumSyllables isn't 2, 3 or 4, no branch runs,
            // and _longTrain and _targetWordAudioLong keep their previous values.
            if (SonidoDataset)
            {
                _longTrain = InitializeGraphic(GetColorOfTrain(rand) + "Car_2syl", null, false, true);
                _syllableAudiosLong.Add(
                InitializeAudio(DatasetData.Words[_numTrainsFormed].ThirdSyllableAudioElong, AudioType.Instruction,
                    AudioRequirement.Mandatory, true));
                _syllableAudiosLong.Add(
                InitializeAudio(DatasetData.Words[_numTrainsFormed].FourthSyllableAudioElong, AudioType.Instruction,
                    AudioRequirement.Mandatory, true));

                _syllableTexts.Add(InitializeText(DatasetData.Words[_numTrainsFormed].ThirdSyllable, FontSize));
                _syllableTexts.Add(InitializeText(DatasetData.Words[_numTrainsFormed].FourthSyllable, FontSize));

                _targetWordAudioLong = InitializeAudioSequence(_syllableAudiosLong[0], _syllableAudiosLong[1], _syllableAudiosLong[2], _syllableAudiosLong[3]);
            }
            else if (DatasetData.Words[_numTrainsFormed].NumSyllables == 2)
            {
                _longTrain = InitializeGraphic(GetColorOfTrain(rand) + "Car_2syl", null, false, true);
                _targetWordAudioLong = InitializeAudioSequence(_syllableAudiosLong[0], _syllableAudiosLong[1]);
            }
            else if (DatasetData.Words[_numTrainsFormed].NumSyllables == 3)
            {
                _longTrain = InitializeGraphic(GetColorOfTrain(rand) + "Car_3syl", null, false, true);

                _syllableAudiosLong.Add(
                    InitializeAudio(DatasetData.Words[_numTrainsFormed].ThirdSyllableAudioElong, AudioType.Instruction,
                    AudioRequirement.Mandatory, true));

                _targetWordAudioLong =
                    InitializeAudioSequence(_syllableAudiosLong[0], _syllableAudiosLong[1], _syllableAudiosLong[2]);

                _syllableTexts.Add(InitializeText(DatasetData.Words[_numTrainsFormed].ThirdSyllable, FontSize));

            }
            else if (DatasetData.Words[_numTrainsFormed].NumSyllables == 4)
            {
                _longTrain = InitializeGraphic(GetColorOfTrain(rand) + "Car_4syl", null, false, true);

                _syllableAudiosLong.Add(
                    InitializeAudio(DatasetData.Words[_numTrainsFormed].ThirdSyllableAudioElong, AudioType.Instruction,
                    AudioRequirement.Mandatory, true));
                _syllableAudiosLong.Add(
                    InitializeAudio(DatasetData.Words[_numTrainsFormed].FourthSyllableAudioElong, AudioType.Instruction,
                    AudioRequirement.Mandatory, true));

                _targetWordAudioLong =
                    InitializeAudioSequence(_syllableAudiosLong[0], _syllableAudiosLong[1], _syllableAudiosLong[2], _syllableAudiosLong[3]);

                _syllableTexts.Add(InitializeText(DatasetData.Words[_numTrainsFormed].ThirdSyllable, FontSize));
                _syllableTexts.Add(InitializeText(DatasetData.Words[_numTrainsFormed].FourthSyllable, FontSize));
            }

            // Whole-word text and clip; the clip's events highlight the text while
            // PracticeTransition interaction 4 plays it.
            _targetWord = InitializeText(DatasetData.Words[_numTrainsFormed].Word, FontSize);
            _targetWordAudio = InitializeAudio(DatasetData.Words[_numTrainsFormed].Word, AudioType.Instruction,
                    AudioRequirement.Mandatory, true);
            _targetWordAudio.Started += TargetWordAudioOnStarted;
            _targetWordAudio.Stopped += TargetWordAudioOnStopped;
            _targetWordGraphic = InitializeGraphic(DatasetData.Words[_numTrainsFormed].Graphic, null, false, true);
            // Hidden until PracticeTransition reveals it as the doors open.
            _targetWordGraphic.Visible = false;
            _practiceEngine = InitializeGraphic(GetColorOfTrain(rand) + "Train", null, false, true);
        }

        /// <summary>
        /// Tests only the next free slot of the car's color, picked by that color's counter, and
        /// stores it in _target. A drop counts when the car's screen center is inside: blue slot 0
        /// spans x 285 to 435 and y 391 to 541, so a center at (360, 450) passes.
        /// </summary>
        private bool IsEngageCarInsideTarget(ISprite car)
        {
            if (car.MediaName.Contains("red"))
            {
                _target = _engageRedTargets[_redEngageCarsInRightLocation];
            }
            else
            {
                _target = _engageBlueTargets[_blueEngageCarsInRightLocation];
            }
            var intersection = _target.ScreenRect;

            return intersection.Contains(car.ScreenRect.Center);
        }

        /// <summary>
        /// Same center test, against the slot of the car now being placed.
        /// </summary>
        private bool IsPracticeCarInsideTarget(ISprite car)
        {
            _target = _practiceTargets[_numPracticeCarsPlaced];
            var intersection = _target.ScreenRect;

            return intersection.Contains(car.ScreenRect.Center);
        }

        /// <summary>
        /// Maps 1 to 4 to the color prefix of media names; any other value returns null, and
        /// concatenating null with a suffix gives just the suffix.
        /// </summary>
        private string GetColorOfTrain(int rand)
        {
            switch (rand)
            {
                case 1:
                    return "red";
                case 2:
                    return "blue";
                case 3:
                    return "green";
                case 4:
                    return "purple";
            }

            return null;
        }
    }
}
