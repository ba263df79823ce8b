/*
 * A word-sorting game: each dataset word is shown on a bouncing ball, and the student drags each
 * ball into one of two hoops. The hoops are labelled with the categories of the first and last
 * dataset words. Each state method is called once per interaction and switches on
 * StateManager.Interaction, and most steps wait on audio, an animation or a delay before the next
 * one runs. Press handlers on each ball's collision rectangle record which ball is held and which
 * hoop it overlaps, and on release they send the machine to the Correct or Incorrect state. Fields
 * such as _selectedBallIndex, _selectedBasket and the sorted counters are shared between the
 * handlers and the states. Once every ball is sorted, the end state moves the balls onto the name
 * plates, reads each group back and stores a first-try score under the dataset's skill name.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.AClasificarPractica
{
    [ActivityVisibility(ReleaseLevel.PreProduction, ReleaseVisibility.Visible)]
    [ProductFeature(Product.Testing)]
    public class AClasificarPractica : Activity
    {
        /// <summary>
        /// State ids used by the State attributes below and passed to StateManager.GoToState; each
        /// one selects one state method.
        /// </summary>
        protected const int SplashScreen = 1;
        protected const int Introduction = 2;
        protected const int Play = 3;
        protected const int Incorrect = 4;
        protected const int Correct = 5;
        protected const int EndOfActivity = 6;
        /// <summary>
        /// Floor y for each ball size, used as the y of every low point in GetMovingPoints. Larger
        /// balls use a smaller y: large 428, regular 463, small 485.
        /// </summary>
        private const int LowestYForRegularBall = 463;
        private const int LowestYForSmallBall = 485;
        private const int LowestYForLargeBall = 428;
        private const int BallFontSize = 20;
        private const int HoopFontSize = 24;
        /// <summary>
        /// Base bounce interval in milliseconds. InitializeBalls adds RandomFactory.Next(-250, 500)
        /// to it, so an offset of -250 gives a MovingMillis of 1250.
        /// </summary>
        private const int StartSpeedMillis = 1500;

        /// <summary>
        /// Fixed screen positions for the two hoops, assigned in PlaceHoops.
        /// </summary>
        private readonly Point _leftHoopLocation = new Point(162, 36);
        private readonly Point _rightHoopLocation = new Point(435, 36);
        /// <summary>
        /// The name plates start at y -475 and End_State slides them to the lower y -50 to show the
        /// review. Each plate keeps its x, 0 or 584.
        /// </summary>
        private readonly Point _leftNamePlateLocation = new Point(0, -475);
        private readonly Point _leftNamePlateLowerLocation = new Point(0, -50);
        private readonly Point _rightNamePlateLocation = new Point(584, -475);
        private readonly Point _rightNamePlateLowerLocation = new Point(584, -50);

        /// <summary>
        /// Start point for each ball, indexed by its position in the shuffled _allBalls, so there
        /// is one slot for each of up to seven words. The first three start at x 801 and the rest
        /// at x -200.
        /// </summary>
        private readonly Point[] _initialBallPoints =
        {
            new Point(801,141),
            new Point(801,130),
            new Point(801,147), 
            new Point(-200,115),
            new Point(-200,95),
            new Point(-200,115),
            new Point(-200,105)
        };

        /// <summary>
        /// Review row positions for the word texts, one per ball in a category list and indexed by
        /// that ball's position in the list; there are four rows per side.
        /// </summary>
        private readonly Point[] _leftReviewTextPoints =
        {
            new Point(105,166),
            new Point(105,262),
            new Point(105,363),
            new Point(105,464)
        };
        
        private readonly Point[] _rightReviewTextPoints =
        {
            new Point(20,166),
            new Point(20,262),
            new Point(20,363),
            new Point(20,464)
        };

        /// <summary>
        /// Review positions for the balls themselves. Each sits 32 px above its word text, for
        /// example row 0 has the ball at y 134 and the text at y 166.
        /// </summary>
        private readonly Point[] _leftReviewBallPoints =
        {
            new Point(8,134),
            new Point(8,230),
            new Point(8,331),
            new Point(8,432)
        };
        
        private readonly Point[] _rightReviewBallPoints =
        {
            new Point(118,134),
            new Point(118,230),
            new Point(118,331),
            new Point(118,432),
        };
        
        /// <summary>
        /// Checkmark slots along each name plate. The count of entries also sets how many
        /// checkmarks InitializeHoops creates per side, and Correct_State fills them in order for
        /// each side.
        /// </summary>
        private readonly Point[] _checkmarkLocations =
        {
            new Point(26, 545),
            new Point(70, 545),
            new Point(114, 545),
            new Point(158, 545)
        };

        /// <summary>
        /// Ease pair passed to every ball's AddMovingPoints together with its bounce path.
        /// </summary>
        private readonly EaseType[] _bounceEaseTypes =
        {
            EaseType.SinusoidalIn, 
            EaseType.SinusoidalOut
        };

        //sprites
        private IGraphic _background;
        private IGraphic _rightHoop;
        private IGraphic _splashScreen;
        private IGraphic _leftHoop;
        /// <summary>
        /// The hoop the held ball overlaps, set on every drag move by RectOnPressMoved and null
        /// when it overlaps neither. It is compared by reference with _leftHoop and _rightHoop to
        /// choose the next state, the audio and the drop points.
        /// </summary>
        private IGraphic _selectedBasket;
        private IGraphic _rightNamePlate;
        /// <summary>
        /// Name plates are parents for the hoop label text and the checkmarks and, in the review,
        /// for the balls and their word texts.
        /// </summary>
        private IGraphic _leftNamePlate;

        //audio sprites
        private IAudio _splashscreenAudio;
        private IAudio _instruct1;
        /// <summary>
        /// Hoop label clips, played in the intro, when a hoop or plate is pressed, and at the start
        /// of each review group.
        /// </summary>
        private IAudio _leftHoopAudio;
        private IAudio _rightHoopAudio; 
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _letsGo;
        /// <summary>
        /// Clips played in Incorrect_State that name the hoop the ball was wrongly dropped on.
        /// </summary>
        private IAudio _leftHoopAudioWrong;
        private IAudio _rightHoopAudioWrong;
        /// <summary>
        /// Article clips built from the Artcle of the first and last dataset words, the same words
        /// whose categories label the left and right hoops.
        /// </summary>
        private IAudio _leftHoopArticleAudio;
        private IAudio _rightHoopArticleAudio; 

        /// <summary>
        /// All balls in shuffled order. A ball's index picks its start point and bounce path, and
        /// _selectedBallIndex points into this list during play.
        /// </summary>
        private List<Ball> _allBalls;
        /// <summary>
        /// One checkmark per slot on each side; Correct_State reveals them in order as balls are
        /// sorted into that side.
        /// </summary>
        private List<IGraphic> _rightCheckmarks;
        private List<IGraphic> _leftCheckmarks;

        /// <summary>
        /// Review word labels created in SetUpReview, with each index matching the same index in
        /// BallsForLeftHoop or BallsForRightHoop.
        /// </summary>
        private List<IText> _rightTexts;
        private List<IText> _leftTexts;


        /// <summary>
        /// Balls split by category: a ball goes left when its category equals the left hoop label
        /// text and right otherwise. The end-of-activity review reads these lists.
        /// </summary>
        protected List<Ball> BallsForRightHoop;
        protected List<Ball> BallsForLeftHoop;

        /// <summary>
        /// True while the held ball overlaps no hoop, or after a retried ball is dropped on the
        /// wrong hoop again. RectOnPressEnded then sends the ball back instead of changing state.
        /// </summary>
        private bool _nothingSelected = true;
        /// <summary>
        /// Index into _allBalls of the ball being handled during play. End_State reuses it as a
        /// cursor into the review lists.
        /// </summary>
        private int _selectedBallIndex;
        /// <summary>
        /// The total sorted count decides when play ends; the per-side counts choose the next
        /// checkmark slot on that side.
        /// </summary>
        private int _numBallsSorted;
        private int _numRightBallsSorted;
        private int _numLeftBallsSorted;
        /// <summary>
        /// Score parts stored in _scores: balls sorted with no wrong drop, and the number of
        /// dataset words.
        /// </summary>
        private short _numPossible;
        private short _numCorrect;
        private IText _rightHoopText;
        private IText _leftHoopText;
        private readonly AClasificarPracticaDatasetData _datasetData;
        /// <summary>
        /// Maps a skill name to {correct, possible}, passed to SetPercentageScoresData at the end.
        /// </summary>
        private readonly Dictionary<string, short[]> _scores;
        private string _scoringString;

        /// <summary>
        /// Test field for allBalls so it can be used in the test project. 
        /// </summary>
        protected List<Ball> test_allBalls
        {
            get { return _allBalls; }
        }
        /// <summary>
        /// Test field for _leftHoop so it can be used in the test project. 
        /// </summary>
        protected IGraphic test_leftHoop
        {
            get { return _leftHoop; }
        }
        /// <summary>
        /// Test field for _rightHoop so it can be used in the test project. 
        /// </summary>
        protected IGraphic test_rightHoop
        {
            get { return _rightHoop; }
        }
        /// <summary>
        /// Test field for _rightHoopText so it can be used in the test project. 
        /// </summary>
        protected IText test_rightHoopText
        {
            get { return _rightHoopText; }
        }
        /// <summary>
        /// Test field for _leftHoopText so it can be used in the test project. 
        /// </summary>
        protected IText test_leftHoopText
        {
            get { return _leftHoopText; }
        }

        /// <summary>
        /// Loads the dataset words for the current DataSet. The list is read in dataset order for
        /// the hoop labels and article audio, and InitializeBalls then shuffles it in place.
        /// </summary>
        public AClasificarPractica(ActivityDependencies dependencies)
            : base(dependencies)
        {
            _datasetData = new AClasificarPracticaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _scores = new Dictionary<string, short[]>();
        }

        #region State Methods

        /// <summary>
        /// Case 0 loads the splash, background and sound effects. Case 1 shows the splash on top at
        /// z 5 and waits for its audio, and case 2 moves on to the introduction.
        /// </summary>
        [State(SplashScreen)]
        public void SplashScreen_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _splashScreen = InitializeGraphic("splashscreen");
                    _splashscreenAudio = InitializeAudio("splashscreenAudio", AudioType.Instruction);
                    _background = InitializeGraphic("background");
                    _correctSfx = InitializeAudio("correct", AudioType.Sfx);
                    _incorrectSfx = InitializeAudio("incorrect", AudioType.Sfx);
                    break;
                case 1:
                    _splashScreen.Location = Point.Origin;
                    _splashScreen.ZIndex = 5;
                    StateManager.WaitFor(AudioManager.Play(_splashscreenAudio));
                    break;
                case 2:
                    StateManager.GoToState(Introduction);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Introduction)]
        public void Intro_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct1 = InitializeAudio("instruct1");
                    _leftHoopAudio = InitializeAudio("label1");
                    _rightHoopAudio = InitializeAudio("label2");

                    _leftHoopAudioWrong = InitializeAudio("label1_no");
                    _rightHoopAudioWrong = InitializeAudio("label2_no");

                    // The left hoop follows the first dataset word and the right hoop the last.
                    // These reads run before InitializeBalls shuffles WordData, so they see the
                    // dataset order.
                    _leftHoopArticleAudio = InitializeAudio("AC_transition_" + _datasetData.WordData[0].Artcle);
                    _rightHoopArticleAudio = InitializeAudio("AC_transition_" + _datasetData.WordData[_datasetData.WordData.Count-1].Artcle);
                    
                    // The hoops must be made first, because InitializeBalls compares each word's
                    // category with _leftHoopText, which InitializeHoops creates.
                    InitializeHoops();
                    InitializeBalls();
                    break;
                case 1:
                    _background.Location = Point.Origin;
                    // The background, hoops and balls are placed while the splash still covers
                    // them; the splash fades out in the next step.
                    PlaceHoops();
                    PlaceBalls();
                    break;
                case 2:
                    StateManager.WaitFor(_splashScreen.FadeOut(500));
                    break;
                case 3:
                    _splashScreen.Dispose();
                    foreach (var ball in _allBalls)
                    {
                        // All balls glow while the first instruction plays, and case 4 removes the
                        // glow.
                        ball.Highlight();
                    }

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    break;
                case 4:
                    foreach (var ball in _allBalls)
                    {
                        ball.Unhighlight();
                        // Each ball gets a timer that calls its Move every MovingMillis. The
                        // timers are only created here; even-index balls start in case 6 and
                        // odd-index balls in case 8.
                        ball.MoveBallTimer = InitializeActivityTimer((int)ball.MovingMillis, ball.Move);
                    }
                    StateManager.WaitFor(Delay(200));
                    break;
                case 5:
                    _leftHoop.Highlight();
                    // Students whose first language is English hear the hoop label before the
                    // article; everyone else hears the article first.
                    if (IsEnglishSupport())
                    {
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_leftHoopAudio, _leftHoopArticleAudio)));
                        }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_leftHoopArticleAudio, _leftHoopAudio)));
                    }
                    break;
                case 6:
                    // Even-index balls are enabled and start bouncing while the right hoop is
                    // introduced, so the balls enter in two waves. With seven balls, indices 0, 2,
                    // 4 and 6 come first.
                    for (int i = 0; i < _allBalls.Count; i += 2)
                    {
                        _allBalls[i].Enable();
                        _allBalls[i].MoveBallTimer.Start();
                    }
                    _leftHoop.Unhighlight();
                    _rightHoop.Highlight();
                    if (IsEnglishSupport())
                    {
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_rightHoopAudio, _rightHoopArticleAudio)));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_rightHoopArticleAudio, _rightHoopAudio)));
                    }
                    break;
                case 7:
                    // From here the hoops and plates respond to presses, so the student can hear a
                    // label again at any point.
                    _rightHoop.Enable();
                    _leftHoop.Enable();
                    _rightNamePlate.Enable();
                    _leftNamePlate.Enable();
                    EnableUserInput(15000, false);
                    StateManager.WaitFor(Delay(500));
                    break;
                case 8:
                    _rightHoop.Unhighlight();
                    // The odd-index balls start now, which puts every ball in motion before the
                    // machine moves to Play.
                    for (int i = 1; i < _allBalls.Count; i += 2)
                    {
                        _allBalls[i].Enable();
                        _allBalls[i].MoveBallTimer.Start();
                    }
                    break;
                case 9:
                    StateManager.GoToState(Play);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Play has no steps of its own. It idles while the ball press handlers decide when to go
        /// to Correct or Incorrect.
        /// </summary>
        [State(Play)]
        public void Play_State()
        {
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Incorrect)]
        public void Incorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Case 0 freezes play. Input is off, the held ball's NumTries goes up so that
                    // later drops follow the retry rules in RectOnPressEnded, and every other ball
                    // has its timer paused, its movement stopped and its location adjusted.
                    DisableUserInput(true);
                    UnhighlightHoops();
                    _allBalls[_selectedBallIndex].NumTries++;
                    _instruct2 = InitializeAudio("instruct2");
                    // Keeps the wrong ball above the others, which stay at z 2, while it drops.
                    _allBalls[_selectedBallIndex].Zindex(3); 
                    for (int i = 0; i < _allBalls.Count; i++)
                    {
                        if (i != _selectedBallIndex)
                        {
                            _allBalls[i].MoveBallTimer.Pause();
                            _allBalls[i].StopMovement();
                            _allBalls[i].AdjustLocation();
                        }
                    }
                    break;
                case 1:
                    // Drop point for the wrong ball by size: normal uses (333, 466), large uses
                    // (314, LowestYForLargeBall) and small uses (344, 488). A small ball therefore
                    // lands at (344, 488).
                    int x = 333;
                    int y = 466;
                    switch (_allBalls[_selectedBallIndex].Size)
                    {
                        case ("normal"):
                            break;
                        case ("large"):
                            x = 314;
                            y = LowestYForLargeBall;
                            break;
                        case ("small"):
                            x = 344;
                            y = 488;
                            break;
                    }
                    AudioManager.PlaySfx(_incorrectSfx, 0.5f, false, false);
                    StateManager.WaitFor(_allBalls[_selectedBallIndex].MoveTo(new Point(x, y), 500, EaseType.BackOut));
                    break;
                case 2:
                    // If the incorrect sound is still playing, one 500 ms delay is waited once
                    // before the instruction; the check does not loop.
                    if (!AudioManager.IsFinished)
                    {
                        StateManager.WaitFor(Delay(500));
                    }
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_instruct2));
                    break;
                case 4:
                    // Names the hoop the ball was dropped on, chosen by reference comparison with
                    // _leftHoop.
                    StateManager.WaitFor(AudioManager.Play(_selectedBasket == _leftHoop ? _leftHoopAudioWrong : _rightHoopAudioWrong));
                    break;
                case 5:
                    _allBalls[_selectedBallIndex].StartFlashing();
                    break;
                case 6:
                    // The hoop that was not chosen starts flashing as a hint. Correct_State stops
                    // the flash on whichever hoop receives the ball.
                    if (_rightHoop == _selectedBasket)
                    {
                        _leftHoop.StartFlashing();
                    }
                    else
                    {
                        _rightHoop.StartFlashing();
                    }
                    break;
                case 7:
                    // Input comes back but the state stays Incorrect. The student's next drop of
                    // this ball is handled in RectOnPressEnded, which moves to Correct or refuses
                    // the wrong hoop again.
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Correct)]
        public void Correct_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Case 0 records the sort. The total count goes up, the chosen hoop's hint
                    // flash stops, and the ball is disabled and marked Sorted so later speed-ups
                    // skip it.
                    UserInput.Disable();
                    _numBallsSorted++;
                    _selectedBasket.StopFlashing();
                    _allBalls[_selectedBallIndex].Disable();
                    UnhighlightHoops();
                    _allBalls[_selectedBallIndex].Sorted = true;
                    break;
                case 1:
                    // Only a ball sorted with no wrong drop adds to the score. After a retry,
                    // every ball is told to resume bouncing, because Incorrect_State froze all of
                    // them.
                    if (_allBalls[_selectedBallIndex].NumTries == 0)
                    {
                        _numCorrect++;
                    }
                    else
                    {
                        foreach (var ball in _allBalls)
                        {
                            ball.ResumeBouncing();
                        }
                    }
                    // The first move lifts the ball to the hoop rim in 100 ms, at a point chosen
                    // by size and side. A small ball going into the right hoop moves to (456, 43).
                    if (_allBalls[_selectedBallIndex].Size == "normal")
                    {
                        StateManager.WaitFor(
                        _selectedBasket == _leftHoop ? 
                            _allBalls[_selectedBallIndex].MoveTo(new Point(216, 31), 100) : 
                            _allBalls[_selectedBallIndex].MoveTo(new Point(445, 31), 100));
                    }
                    else if (_allBalls[_selectedBallIndex].Size == "small")
                    {
                        StateManager.WaitFor(
                            _selectedBasket == _leftHoop ? 
                            _allBalls[_selectedBallIndex].MoveTo(new Point(226, 43), 100) : 
                            _allBalls[_selectedBallIndex].MoveTo(new Point(456, 43), 100));
                    }
                    else
                    {
                        StateManager.WaitFor(
                            _selectedBasket == _leftHoop ? 
                            _allBalls[_selectedBallIndex].MoveTo(new Point(206, 19), 100) : 
                            _allBalls[_selectedBallIndex].MoveTo(new Point(433, 19), 100));
                    }
                    break;
                case 2:
                    AudioManager.PlaySfx(_correctSfx, 0.5f, false, false);
                    // The ball shrinks toward 92 by 92 over 200 ms while it drops to the centre
                    // point of that hoop, y 53.
                    _allBalls[_selectedBallIndex].ResizeToFitInBasket(92, 92, 200);
                    if (_selectedBasket == _leftHoop)
                    {
                        StateManager.WaitFor(_allBalls[_selectedBallIndex].MoveTo(new Point(238, 53), 200));
                    }
                    else
                    {
                        StateManager.WaitFor(_allBalls[_selectedBallIndex].MoveTo(new Point(468, 53), 200));
                    }
                    break;
                case 3:
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 4:
                    // Z-index 0 puts the ball under the hoops, which sit at ZIndex 1, while it
                    // fades out.
                    _allBalls[_selectedBallIndex].Zindex(0);
                    _allBalls[_selectedBallIndex].FadeOut(200);
                    break;
                case 5:
                    // A checkmark fades in on the chosen side at the slot given by that side's
                    // count, and then the count goes up. The first left sort lights
                    // _leftCheckmarks[0] and the second lights slot 1.
                    if (_selectedBasket == _leftHoop)
                    {
                        _leftCheckmarks[_numLeftBallsSorted].FadeIn(500);
                        _numLeftBallsSorted++;
                    }
                    else
                    {
                        _rightCheckmarks[_numRightBallsSorted].FadeIn(500);
                        _numRightBallsSorted++;
                    }
                    // While balls remain, input comes back at once. After the last ball, a 600 ms
                    // pause runs before case 6 ends the game.
                    if (_numBallsSorted < _allBalls.Count)
                    {
                        UserInput.Enable();
                    }
                    else
                    {
                        StateManager.WaitFor(Delay(600));
                    }
                    break;
                case 6:
                    if (_numBallsSorted < _allBalls.Count)
                    {
                        // Every ball not yet sorted calls SpeedUp before play resumes, so each
                        // correct sort speeds up the balls that remain.
                        foreach (var ball in _allBalls)
                        {
                            if (!ball.Sorted)
                            {
                                ball.SpeedUp();
                            }
                        }
                        StateManager.GoToState(Play);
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

        [State(EndOfActivity)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Hoops and plates stop taking presses. The score is stored under the first
                    // word's SkillName as first-try correct over the word count, so 5 of 7 gives
                    // {5, 7}, and the balls are moved onto the plates.
                    DisableUserInput(true);
                    _rightHoop.Disable();
                    _leftHoop.Disable();
                    _rightNamePlate.Disable();
                    _leftNamePlate.Disable();
                    _instruct3 = InitializeAudio("instruct3");
                    _letsGo = InitializeAudio("letsGo", AudioType.Instruction);
                    _scoringString = _datasetData.WordData[0].SkillName;
                    _numPossible = (short)_datasetData.WordData.Count;
                    _scores[_scoringString] = new[] { _numCorrect, _numPossible };
                    SetUpReview();
                    break;
                case 1:
                    // SetUpText must follow SetUpReview, because it positions the texts that
                    // SetUpReview created.
                    SetUpText();
                    SetPercentageScoresData(_scores);
                    StateManager.WaitFor(AudioManager.Play(_instruct3));
                    break;
                case 2:
                    // The left label fades out and the left plate slides down to its lower
                    // location, each over 500 ms.
                    StateManager.WaitFor(_leftHoopText.FadeOut(500));
                    StateManager.WaitFor(_leftNamePlate.MoveTo(_leftNamePlateLowerLocation, 500));
                    break;
                case 3:
                    // The label is placed again for the lowered plate: text with a NaturalHeight
                    // over 30 goes to y 60 and shorter text to y 75, the same split PlaceHoops
                    // uses.
                    if (_leftHoopText.NaturalHeight > 30)
                    {
                        _leftHoopText.Location = new Point(0, 60);
                    }
                    else
                    {
                        _leftHoopText.Location = new Point(0, 75);
                    }
                    // The loop is bounded by _leftTexts.Count, which equals BallsForLeftHoop.Count
                    // because SetUpReview adds one text per ball.
                    for (int i = 0; i < _leftTexts.Count; i++)
                    {
                        BallsForLeftHoop[i].FadeIn(500);
                        _leftTexts[i].FadeIn(500);
                    }
                    StateManager.WaitFor(_leftHoopText.FadeIn(500));
                    break;
                case 4:
                    _leftHoopText.HighlightAllText();
                    // _selectedBallIndex is reset to 0 and now walks the left review list.
                    _selectedBallIndex = 0;
                    StateManager.WaitFor(AudioManager.Play(_leftHoopAudio));
                    break;
                case 5:
                    _leftHoopText.Unhighlight();
                    BallsForLeftHoop[_selectedBallIndex].Highlight();
                    _leftTexts[_selectedBallIndex].HighlightAllText();
                    // Each ball and its word text glow while the ball's word audio plays.
                    StateManager.WaitFor(AudioManager.Play(BallsForLeftHoop[_selectedBallIndex].WordAudio));
                    break;
                case 6:
                    BallsForLeftHoop[_selectedBallIndex].Unhighlight();
                    _leftTexts[_selectedBallIndex].Unhighlight();
                    // Cases 5 and 6 loop by going back to interaction 5 until every left ball has
                    // been read, so three left balls run the pair three times before case 7.
                    _selectedBallIndex++;
                    if (_selectedBallIndex < BallsForLeftHoop.Count)
                    {
                        StateManager.GoToInteraction(5);
                    }
                    break;
                case 7:
                    foreach (var ball in BallsForLeftHoop)
                    {
                        ball.Unhighlight();
                    }
                    // The right plate slides down and its label fades, as the left side did in
                    // case 2.
                    StateManager.WaitFor(_rightNamePlate.MoveTo(_rightNamePlateLowerLocation, 500));
                    StateManager.WaitFor(_rightHoopText.FadeOut(500));
                    break;
                case 8:
                    if (_rightHoopText.NaturalHeight > 30)
                    {
                        // The right label sits 5 px in from the plate edge, with the same height
                        // split at 30 as the left label.
                        _rightHoopText.Location = new Point(5, 60);
                    }
                    else
                    {
                        _rightHoopText.Location = new Point(5, 75);
                    }
                    for (int i = 0; i < _rightTexts.Count; i++)
                    {
                        BallsForRightHoop[i].FadeIn(500);
                        _rightTexts[i].FadeIn(500);
                    }
                    StateManager.WaitFor(_rightHoopText.FadeIn(500));
                    break;
                case 9:
                    _rightHoopText.HighlightAllText();
                    // The cursor is reset for the right review list.
                    _selectedBallIndex = 0;
                    StateManager.WaitFor(AudioManager.Play(_rightHoopAudio));
                    break;
                case 10:
                    _rightHoopText.Unhighlight();
                    BallsForRightHoop[_selectedBallIndex].Highlight();
                    _rightTexts[_selectedBallIndex].HighlightAllText();
                    StateManager.WaitFor(AudioManager.Play(BallsForRightHoop[_selectedBallIndex].WordAudio));
                    break;
                case 11:
                    BallsForRightHoop[_selectedBallIndex].Unhighlight();
                    _rightTexts[_selectedBallIndex].Unhighlight();
                    _selectedBallIndex++;
                    // Loops back to case 10 until every right ball has been read.
                    if (_selectedBallIndex < BallsForRightHoop.Count)
                    {
                        StateManager.GoToInteraction(10);
                    }
                    break;
                case 12:
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 13:
                    _rightNamePlate.Unhighlight();
                    foreach (var ball in BallsForRightHoop)
                    {
                        ball.Unhighlight();
                    }
                    // Final step: input is enabled, the LetsGo button is enabled, the nav bar is
                    // shown and the letsGo instruction plays. The audio handlers flash the button
                    // while that clip plays.
                    EnableUserInput(15000, false);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    AudioManager.PlayInstruction(_letsGo);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// On every drag move both hoops are unhighlighted, then the held ball's rectangle is
        /// tested against the right hoop first and the left second. The hoop it hits becomes
        /// _selectedBasket and is highlighted; if it overlaps both, the right wins, and if it hits
        /// neither the selection is cleared.
        /// </summary>
        private void RectOnPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            UnhighlightHoops();
            if (_allBalls[_selectedBallIndex].CollidingRect.IsCollidingWith(_rightHoop))
            {
                _nothingSelected = false;
                _selectedBasket = _rightHoop;
                _selectedBasket.Highlight();
            }
            else if (_allBalls[_selectedBallIndex].CollidingRect.IsCollidingWith(_leftHoop))
            {
                _nothingSelected = false;
                _selectedBasket = _leftHoop;
                _selectedBasket.Highlight();
            }
            else
            {
                _nothingSelected = true;
                _selectedBasket = null;
            }
        }

        /// <summary>
        /// Finds the pressed ball by matching the sender with each ball's CollidingRect. That ball
        /// stops moving, its timer pauses, it goes to z 3 above the rest, any hint flash stops, its
        /// word plays and it becomes the selected ball. Setting _nothingSelected first means a
        /// press released without moving does not count as a drop.
        /// </summary>
        private void RectOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            _nothingSelected = true;
            for (int i = 0; i < _allBalls.Count; i++)
            {
                if (_allBalls[i].CollidingRect == (sender as IRectangleSprite))
                {
                    _allBalls[i].StopMovement();
                    _allBalls[i].MoveBallTimer.Pause();
                    _allBalls[i].Zindex(3);
                    _allBalls[i].StopFlashing();
                    _selectedBallIndex = i;
                    AudioManager.Play(_allBalls[i].WordAudio);
                    break;
                }
            }
        }

        private void RectOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            // For a ball that has already been dropped wrongly, another drop on the wrong hoop is
            // refused: the ball flashes and the drop is treated as no selection, so only the
            // correct hoop changes state.
            if (_allBalls[_selectedBallIndex].NumTries > 0)
            {
                UnhighlightHoops();
                if ((_selectedBasket == _leftHoop && _allBalls[_selectedBallIndex].Category != _leftHoopText.GetText()) ||
                    (_selectedBasket == _rightHoop && _allBalls[_selectedBallIndex].Category != _rightHoopText.GetText()))
                {
                    _allBalls[_selectedBallIndex].StartFlashing();
                    _nothingSelected = true;
                }
            }
            if (_nothingSelected)
            {
                // A ball with no wrong drop goes back to z 2 and its paused bounce timer resumes.
                // A retried ball has no running timer, so it falls to the floor for its size at
                // its current x; a large ball goes to y 428.
                if (_allBalls[_selectedBallIndex].NumTries == 0)
                {
                    _allBalls[_selectedBallIndex].Zindex(2);
                    _allBalls[_selectedBallIndex].MoveBallTimer.Resume();
                }
                else
                {
                    int y = 466;
                    switch (_allBalls[_selectedBallIndex].Size)
                    {
                        case ("normal"):
                            break;
                        case ("large"):
                            y = LowestYForLargeBall;
                            break;
                        case ("small"):
                            y = 488;
                            break;
                    }
                    _allBalls[_selectedBallIndex].MoveTo(new Point(_allBalls[_selectedBallIndex].GetLocation().X, y), 100);
                }
            }
            else if (_selectedBasket == _leftHoop)
            {
                // The ball's Category is compared with the label text of the hoop it was dropped
                // on, and that picks Correct or Incorrect.
                StateManager.GoToState(_leftHoopText.GetText() == _allBalls[_selectedBallIndex].Category ? Correct : Incorrect);
            }
            else if (_selectedBasket == _rightHoop)
            {
                StateManager.GoToState(_rightHoopText.GetText() == _allBalls[_selectedBallIndex].Category ? Correct : Incorrect);
            }
        }

        /// <summary>
        /// A press on the right hoop or plate highlights the hoop and says its label;
        /// AudioManager_AudioStopped removes the highlight when that clip ends.
        /// </summary>
        private void RightHoopOnPressBegan(object sender, PressEventArgs e)
        {
            _rightHoop.Highlight();
            AudioManager.Play(_rightHoopAudio);
        }

        /// <exclude />
        private void LeftHoopOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            _leftHoop.Highlight();
            AudioManager.Play(_leftHoopAudio);
        }

        /// <summary>
        /// The LetsGo nav button starts flashing when the letsGo clip starts.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {

            string n = e.Audio.AudioName;

            if (n == "letsGo") //its good to check this with string and not with an object reference, if you will use libraries 
            {
                //Start flashing the home button
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
        }

        /// <summary>
        /// Stops the LetsGo flash when its clip ends. For the hoop label clips, the match is by
        /// object reference and the matching hoop is unhighlighted.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {

            string n = e.Audio.AudioName;

            if (n == "letsGo")
            { 
                //Stop flashing the home button
                NavBar.StopFlashing(NavBarButton.LetsGo);
            }
            else if (e.Audio == _rightHoopAudio)
            {
                _rightHoop.Unhighlight();
            }
            else if (e.Audio == _leftHoopAudio)
            {
                _leftHoop.Unhighlight();
            }
        }

        #endregion

        /// <summary>
        /// Puts each review word text on its side's plate at the row for its ball, 90 px wide and
        /// centred, and hides it at opacity 0 until End_State fades it in.
        /// </summary>
        private void SetUpText()
        {
            for (int i = 0; i < _leftTexts.Count; i++)
            {
                _leftTexts[i].ChangeParentTo(_leftNamePlate, false);
                _leftTexts[i].Location = _leftReviewTextPoints[i];
                _leftTexts[i].Width = 90;
                _leftTexts[i].TextAlignment = TextAlignment.Center;
                _leftTexts[i].Opacity = 0;
            }

            for (int i = 0; i < _rightTexts.Count; i++)
            {
                _rightTexts[i].ChangeParentTo(_rightNamePlate, false);
                _rightTexts[i].Location = _rightReviewTextPoints[i];
                _rightTexts[i].Width = 90;
                _rightTexts[i].TextAlignment = TextAlignment.Center;
                _rightTexts[i].Opacity = 0;
            }
        }

        /// <summary>
        /// For each category list, the ball's own word text is removed, its rectangle is reparented
        /// to the side's plate, and the ball is placed at its review row, raised and given a faint
        /// yellow glow for highlighting. A new 18-point text with the same word is made for the row
        /// below it, and index i selects one of the four row points.
        /// </summary>
        private void SetUpReview()
        {
            _rightTexts = new List<IText>();
            _leftTexts = new List<IText>();

            for (int i = 0; i < BallsForLeftHoop.Count; i++)
            {
                BallsForLeftHoop[i].RemoveText();
                BallsForLeftHoop[i].CollidingRect.ChangeParentTo(_leftNamePlate, false);
                BallsForLeftHoop[i].SetLocation(_leftReviewBallPoints[i]);
                BallsForLeftHoop[i].Zindex(3);
                BallsForLeftHoop[i].HighlightEffect(new GlowEffect { GlowColor = Colors.Yellow, GlowAmount = 0.01f });
                var text2 = InitializeText(BallsForLeftHoop[i].Text.GetText(), 18);
                _leftTexts.Add(text2);
            }
            
            for (int i = 0; i < BallsForRightHoop.Count; i++)
            {
                BallsForRightHoop[i].RemoveText();
                BallsForRightHoop[i].CollidingRect.ChangeParentTo(_rightNamePlate, false);
                BallsForRightHoop[i].SetLocation(_rightReviewBallPoints[i]);
                BallsForRightHoop[i].Zindex(3);
                BallsForRightHoop[i].HighlightEffect(new GlowEffect { GlowColor = Colors.Yellow, GlowAmount = 0.01f });
                var text2 = InitializeText(BallsForRightHoop[i].Text.GetText(), 18);
                _rightTexts.Add(text2);
            }
        }

        private bool IsEnglishSupport() //Check whether the student's first language is English
        {
            if (Student.L1 == Language.English)
                
                return true;
            
            else
                return false;

        }

        private void UnhighlightHoops()
        {
            _leftHoop.Unhighlight();
            _rightHoop.Unhighlight();
        }

        /// <summary>
        /// Creates both hoops at z 1 under the plates at z 3. Their labels come from the first and
        /// last dataset words' categories, each hoop and its plate share one press handler, and
        /// each side gets one checkmark per entry in _checkmarkLocations.
        /// </summary>
        private void InitializeHoops()
        {
            _leftHoop = InitializeGraphic("ring_left");
            _rightHoop = InitializeGraphic("ring_right");
            _leftNamePlate = InitializeGraphic("panel_left");
            _rightNamePlate = InitializeGraphic("panel_right");
            _leftHoop.ZIndex = 1;
            _rightHoop.ZIndex = 1;
            _leftNamePlate.ZIndex = 3;
            _rightNamePlate.ZIndex = 3;
            _leftHoopText = InitializeText(_datasetData.WordData[0].Category, HoopFontSize);
            _rightHoopText = InitializeText(_datasetData.WordData[_datasetData.WordData.Count - 1].Category, HoopFontSize);
            _leftHoop.PressBegan += LeftHoopOnPressBegan;
            _rightHoop.PressBegan += RightHoopOnPressBegan;
            _leftNamePlate.PressBegan += LeftHoopOnPressBegan;
            _rightNamePlate.PressBegan += RightHoopOnPressBegan;
            _leftHoop.HighlightSprite = InitializeGraphic("ring_left_hi");
            _rightHoop.HighlightSprite = InitializeGraphic("ring_right_hi");

            _rightCheckmarks = new List<IGraphic>();
            _leftCheckmarks = new List<IGraphic>();

            for (int i = 0; i < _checkmarkLocations.Length; i++)
            {
                _rightCheckmarks.Add(InitializeGraphic("checkmark"));
                _leftCheckmarks.Add(InitializeGraphic("checkmark"));
            }
        }

        /// <summary>
        /// Builds one Ball per dataset word, picks its sprite and collision size, wires the drag
        /// handlers, gives it a random speed and files it under the left or right hoop list as well
        /// as _allBalls.
        /// </summary>
        private void InitializeBalls()
        {
            _allBalls = new List<Ball>();
            BallsForLeftHoop = new List<Ball>();
            BallsForRightHoop = new List<Ball>();

            //Assign numbers to each word based on the order in which they are introduced in the final list. 
            //These numbers are used as part of the file names for the icon art. 
            var list = new Dictionary<string, int>();
            // Icon numbers are taken before the shuffle, so they follow dataset order and the
            // third word uses icon3. Dictionary.Add throws if a word appears twice.
            for (int i = 0; i < _datasetData.WordData.Count; i++)
            {
                list.Add(_datasetData.WordData[i].Word, i + 1);
            }
            
            //Shuffle the order of the words so that they are not in the same order from both hoops
            _datasetData.WordData.Shuffle(RandomFactory);

            foreach (var word in _datasetData.WordData)
            {
                IGraphic ball;
                IRectangleSprite collidingRect;

                //Assign ball and collision rectangle based on DataSet; 
                //otherwise short words get small balls and long words get large balls.
                switch (DataSet)
                {
                    // DataSet 1 gives every word a large ball and DataSet 2 a medium one. Other
                    // sets size by word length: more than 8 letters is large, fewer than 5 is
                    // small and the rest are medium, so a 6-letter word gets ball_medium with a
                    // 134 by 134 rectangle.
                    case 1:
                        ball = InitializeGraphic("ball_large");
                        collidingRect = InitializeRectangleSprite(new Rect(0,0,172,172));
                        break;
                    case 2:
                        ball = InitializeGraphic("ball_medium");
                        collidingRect = InitializeRectangleSprite(new Rect(0,0,134,134));
                        break;
                    default:
                        if(word.Word.Length > 8)
                        {
                            ball = InitializeGraphic("ball_large");
                            collidingRect = InitializeRectangleSprite(new Rect(0,0,172,172));
                        }
                        else if(word.Word.Length < 5)
                        {
                            ball = InitializeGraphic("ball_small");
                            collidingRect = InitializeRectangleSprite(new Rect(0, 0, 111, 112));
                        }
                        else
                        {
                            ball = InitializeGraphic("ball_medium");
                            collidingRect = InitializeRectangleSprite(new Rect(0, 0, 134, 134));
                        }
                        break;
                }

                var icon = InitializeGraphic("icon" + list[word.Word]);
                var text = InitializeText(word.Word, BallFontSize);
                var wordAudio = InitializeAudio(word.Word, AudioType.Instruction);
                // The transparent rectangle, not the ball graphic, receives the presses, and its
                // ZIndex of 2 is the resting layer that RectOnPressEnded restores.
                collidingRect.PressBegan += RectOnPressBegan;
                collidingRect.PressMoved += RectOnPressMoved;
                collidingRect.PressEnded += RectOnPressEnded;
                collidingRect.ZIndex = 2;
                var newBall = new Ball(ball, icon, text, wordAudio, collidingRect, word.Category);
                // Each ball bounces at its own pace: StartSpeedMillis plus an offset, where 300
                // gives 1800 ms.
                int addedSpeed = RandomFactory.Next(-250, 500);
                newBall.MovingMillis = StartSpeedMillis + addedSpeed;
                // The side is decided by equality with the left label text, so any category other
                // than the left one goes to the right list.
                if (newBall.Category == _leftHoopText.GetText())
                {
                    BallsForLeftHoop.Add(newBall);
                }
                else
                {
                    BallsForRightHoop.Add(newBall);
                }
                // Each ball gets its own bounce sound instance.
                newBall.AddBounceNoise(AudioManager, InitializeAudio("bounce", AudioType.Sfx));
                _allBalls.Add(newBall);
            }
        }

        /// <summary>
        /// Places the hoops and plates and parents both label texts to their plates, inset 10 px
        /// and 15 px narrower than the plate, with a height split: text taller than 30 starts at y
        /// 480 and shorter text at 495. Checkmarks are parented to the plates at their slots and
        /// start hidden.
        /// </summary>
        private void PlaceHoops()
        {
            _leftHoop.Location = _leftHoopLocation;
            _rightHoop.Location = _rightHoopLocation;
            _leftNamePlate.Location = _leftNamePlateLocation;
            _rightNamePlate.Location = _rightNamePlateLocation;
            _leftHoopText.ChangeParentTo(_leftNamePlate, false);
            _leftHoopText.X = 10;
            _leftHoopText.Width = _leftNamePlate.Width - 15;
            _leftHoopText.TextAlignment = TextAlignment.Center;
            if (_leftHoopText.NaturalHeight > 30)
            {
                _leftHoopText.Y = 480;
            }
            else
            {
                _leftHoopText.Y = 495;
            }
            _rightHoopText.X = 10;
            _rightHoopText.ChangeParentTo(_rightNamePlate, false);
            _rightHoopText.Width = _rightNamePlate.Width - 15;
            _rightHoopText.TextAlignment = TextAlignment.Center;
            if (_rightHoopText.NaturalHeight > 30)
            {
                _rightHoopText.Y = 480;
            }
            else
            {
                _rightHoopText.Y = 495;
            }
            for (int i = 0; i < _checkmarkLocations.Length; i++)
            {
                _rightCheckmarks[i].ChangeParentTo(_rightNamePlate, false);
                _rightCheckmarks[i].Location = _checkmarkLocations[i];
                _rightCheckmarks[i].Opacity = 0;
                _leftCheckmarks[i].ChangeParentTo(_leftNamePlate, false);
                _leftCheckmarks[i].Location = _checkmarkLocations[i];
                _leftCheckmarks[i].Opacity = 0;
            }
        }

        /// <summary>
        /// Ball i gets start point i and bounce path i, after its text and icon are placed on it.
        /// </summary>
        private void PlaceBalls()
        {
            for (int i = 0; i < _allBalls.Count; i++)
            {
                _allBalls[i].PlaceTextAndIcons();
                _allBalls[i].SetLocation(_initialBallPoints[i]);
                _allBalls[i].AddMovingPoints(GetMovingPoints(i, _allBalls[i].Size), _bounceEaseTypes);
            }
        }

        /// <summary>
        /// Builds ball i's bounce path as alternating high and floor points. The floor y comes from
        /// the size (463 regular, 485 small, 428 large), and index 0 has a separate narrower path
        /// for large balls.
        /// </summary>
        private Point[] GetMovingPoints(int i, string size)
        {
            int y = LowestYForRegularBall;
            if (size == "small")
            {
                y = LowestYForSmallBall;
            }
            else if (size == "large")
            {
                y = LowestYForLargeBall;
            }
            switch (i)
            {
                case 0:
                    if (size == "large")
                    {
                        return new[]
                        {
                            new Point(660,175), 
                            new Point(610, y), 
                            new Point(510,175), 
                            new Point(660,y), 
                        };
                    }
                    return new[]
                    {
                        new Point(690,175), 
                        new Point(650, y), 
                        new Point(600,175), 
                        new Point(650,y), 
                    };
                // Index 1 zigzags around x 525 on both sides, floor points at 575 then 475.
                case 1:
                    return new[]
                    {
                        new Point(525,230), 
                        new Point(575, y), 
                        new Point(625,230), 
                        new Point(575,y),
                        new Point(525,230), 
                        new Point(475, y), 
                        new Point(425,230), 
                        new Point(475,y), 
                    };
                // Index 2 sweeps left from x 525 to 150 and back.
                case 2:
                    return new[]
                    {
                        new Point(450,170), 
                        new Point(525, y), 
                        new Point(450,170), 
                        new Point(375,y), 
                        new Point(300,170), 
                        new Point(225,y), 
                        new Point(150,170), 
                        new Point(225,y), 
                        new Point(300,170), 
                        new Point(375,y), 
                    };
                case 3:
                    return new[]
                    {
                        new Point(175,200), 
                        new Point(315, y), 
                        new Point(375,200), 
                        new Point(315,y), 
                        new Point(275,200), 
                        new Point(215,y), 
                    };
                case 4:
                    return new[]
                    {
                        new Point(200,155), 
                        new Point(250, y), 
                        new Point(200,155), 
                        new Point(150,y), 
                        new Point(100,155), 
                        new Point(50,y),
                        new Point(0,155), 
                        new Point(50,y), 
                        new Point(100,155), 
                        new Point(150,y), 
                    };
                // Index 5 makes a short hop around x 100: a small ball bounces through (75,220),
                // (100,485), (125,220), (100,485).
                case 5:
                    return new[] 
                    {
                        new Point(75,220), 
                        new Point(100,y), 
                        new Point(125,220), 
                        new Point(100,y), 
                    };
                // Index 6 and any higher index take the long sweep from x -10 to 640 and back in
                // 50 px steps.
                default:
                    return new[]
                    {
                        new Point(-10,250), 
                        new Point(40, y), 
                        new Point(90,250), 
                        new Point(140,y), 
                        new Point(190,250), 
                        new Point(240,y), 
                        new Point(290,250), 
                        new Point(340,y), 
                        new Point(390,250), 
                        new Point(440,y),
                        new Point(490,250), 
                        new Point(540, y), 
                        new Point(590,250), 
                        new Point(640,y), 
                        new Point(590,250), 
                        new Point(540, y), 
                        new Point(490,250), 
                        new Point(440,y), 
                        new Point(390,250), 
                        new Point(340,y), 
                        new Point(290,250), 
                        new Point(240,y), 
                        new Point(190,250), 
                        new Point(140,y), 
                        new Point(90,250), 
                        new Point(40,y), 
                    };

            }
        }
    }
}
