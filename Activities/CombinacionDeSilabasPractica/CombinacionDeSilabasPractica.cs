/*
 * Runs a syllable-combining practice activity as a numbered state machine: each [State] method
 * switches on StateManager.Interaction, and each case runs one step, often handing an animation,
 * sound or delay to StateManager.WaitFor or jumping with GoToInteraction or GoToState. Play opens
 * with a splash and, while TimesThrough is below 4, a two-car tutorial (TutorialA, then
 * TutorialB). It then loops RecordSetup, RecordStart, AssessmentStart and AssessmentFinish for
 * each entry of Data.Words before ActivityEnd. Button handlers feed back into this flow: the
 * record button enters RecordStart, audio buttons set _btnSelected, and the check button enters
 * AssessmentFinish only once a choice exists. The shared counters _wordsSeen and _syllablesPlayed
 * index the word data, cars and audio lists, and several cases reset _syllablesPlayed to 0 before
 * the next loop relies on it.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Manager = Imagine.Interface.Manager;

namespace Imagine.Activities.CombinacionDeSilabasPractica
{
    [ActivityVisibility(ReleaseLevel.Public)]
    [ProductFeature(Product.DYNAMIC)]
    public partial class CombinacionDeSilabasPractica : Activity
    {
        #region constants/variables

        /// <summary>
        /// State identifiers used by the [State] attributes and GoToState; the flow runs 1, then 2
        /// and 3 when TimesThrough is below 4, then 4, 5, 6 and 7, returning to 4 for each further
        /// word and ending at 8.
        /// </summary>
        protected const int ActivityStart = 1;
        protected const int TutorialA = 2;
        protected const int TutorialB = 3;
        protected const int RecordSetup = 4;
        protected const int RecordStart = 5;
        protected const int AssessmentStart = 6;
        protected const int AssessmentFinish = 7;
        protected const int ActivityEnd = 8;

        /// <summary>
        /// Durations passed to MoveTo and Delay: MoveUpTime for raising pieces (mostly with
        /// EaseOutBack) and for the door slides, MoveDownTime for lowering them and as the pause
        /// after each highlighted syllable or previewed choice.
        /// </summary>
        private const int MoveUpTime = 1000;
        private const int MoveDownTime = 500;
        /// <summary>
        /// After CenterOnParent, CenterTextOnTrains replaces each label's Y with this value, so
        /// only the horizontal centering from CenterOnParent is kept.
        /// </summary>
        private const int OffsetFromParentOntrains = -15;
        /// <summary>
        /// Delay before the tutorial timer calls TutorialTimer; the timer is created in TutorialB
        /// interaction 3 and started in interaction 4.
        /// </summary>
        private const int TutorialTimerTime = 3000;

        protected int Fontsize = 70;
        /// <summary>
        /// Offset used to lower and raise cars and word trains: pieces are laid out at their target
        /// Y plus this value, then moved by it. Example: a car bound for Y 312 starts at 462 and
        /// MoveTo takes it back up to 312.
        /// </summary>
        protected int DistanceToMoveDown = 150;
        /// <summary>
        /// Number of cars the tutorial builds; TutorialA also uses NumOfTrainsInTutorial - 2 as the
        /// TrainLocations row, so the value 2 selects row 0.
        /// </summary>
        protected int NumOfTrainsInTutorial = 2;

        /// <summary>
        /// Word list for the current DataSet, loaded in Init; each entry supplies the syllable
        /// count, the One to Four syllable strings, TargetWord and SkillName read below.
        /// </summary>
        protected CombinacionDeSilabasPracticaDatasetData Data;

        /// <summary>
        /// Spot the word icon moves to in RecordSetup after its registration point is centred.
        /// </summary>
        private readonly Point _iconLocation = new Point(399.5, 74);

        /// <summary>
        /// Raised resting positions of the syllable cars: the row index is the syllable count minus
        /// 2 (2, 3 or 4 cars) and the column is the car index, so only counts 2 to 4 have a row.
        /// Example: a three-syllable word uses row 1, with cars at X 75, 315 and 550 on Y 312.
        /// </summary>
        protected Point[][] TrainLocations = {
            new [] { new Point(100, 312), new Point(525, 312) }, 
            new [] { new Point(75, 312), new Point(315, 312), new Point(550, 312) },
            new [] { new Point(15, 312), new Point(215, 312), new Point(415, 312), new Point(615, 312) }
        };

        /// <summary>
        /// Positions the cars slide to in AssessmentFinish as each long syllable plays, using the
        /// same row rule as TrainLocations; Y 501 is shared with _wordTrainLocation.
        /// </summary>
        private readonly Point[][] _combiningTrainsLocation = {
            new [] { new Point(230, 501), new Point(395, 501) },
            new [] { new Point(150, 501), new Point(315, 501), new Point(480, 501) },
            new [] { new Point(69, 501), new Point(233, 501), new Point(397, 501), new Point(561, 501) }
        };
        /// <summary>
        /// Tutorial counterpart of _combiningTrainsLocation for its two cars, indexed by
        /// _syllablesPlayed - 6 in TutorialB, where that counter runs from 6 to 7.
        /// </summary>
        private readonly Point[] _combiningTrainsLocationTutorial = { new Point(230, 312), new Point(395, 312) };

        /// <summary>
        /// Raised spot of the tutorial word train; it rests DistanceToMoveDown below this until
        /// TutorialTimer raises it, and TutorialB interaction 6 lowers it again.
        /// </summary>
        private readonly Point _wordTrainLocationTutorial = new Point(250, 312);
        /// <summary>
        /// Word train positions indexed by syllable count minus 2, applied after its registration
        /// point is moved to the bottom edge. Example: three syllables use (182, 501), reached by
        /// raising it from Y 651.
        /// </summary>
        private readonly Point[] _wordTrainLocation = { new Point(250, 501), new Point(182, 501), new Point(250, 501) };

        /// <summary>
        /// One position per choice highlight; the loop in ActivityStart reads it with the same
        /// index as _audioBtnList, so both must hold three entries.
        /// </summary>
        private readonly Point[] _audioBtnLocations =
        {
            new Point(137, 353),
            new Point(339, 353),
            new Point(539, 353)
        };

        private IProgressDots _progressDots;
        /// <summary>
        /// Skill results keyed by each word's SkillName, filled only when DataSet is above 13 and
        /// passed to SetMasteryScoresData in ActivityEnd.
        /// </summary>
        private readonly Dictionary<string, bool> _scoring = new Dictionary<string, bool>();
        protected IProgressDotsFactory ProgressDotsFactory;

        #region Graphics
        private IGraphic _background1;
        private IGraphic _background2;
        private IGraphic _background3;
        private IGraphic _background4;
        private IGraphic _background5;
        private IGraphic _stationDoorBackground;
        private IGraphic _stationDoorRight;
        private IGraphic _stationDoorLeft;
        private IGraphic _recordbtn;
        private IGraphic _recordbtnPlay;
        private IGraphic _checkbtn;
        private IGraphic _listenbar;
        private IGraphic _icon;
        private IGraphic _splash;
        private IGraphic[] _audioBtnList;     //List of audio buttons
        /// <summary>
        /// The current word's car graphic: the two-car art in the tutorial, then per word the two-
        /// or three-car art chosen in SetTrains; it is replaced for each word and disposed at the
        /// end of TutorialB and of AssessmentFinish.
        /// </summary>
        protected IGraphic WordTrain;
        /// <summary>
        /// Syllable cars for the current word, or the two tutorial cars; list order matches
        /// _syllables, SyllableTrainText and _syllableAudio, which TrainOnPressBegan relies on when
        /// it maps a car back to its sound.
        /// </summary>
        protected List<IButtonSprite> TrainList;
        #endregion Graphics

        #region Audio
        private IAudio _instruct1;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _instruct10;

        private IAudio _distractor1;
        private IAudio _distractor2;

        private IAudio _correct;
        private IAudio _incorrect;
        private IAudio _wordAudio;
        private IAudio _letsgo;
        private IAudio _splashAudio;
        private IAudio _popUpSfx;
        private IAudio _trainClickSfx;
        private IAudio _doorOpenSfx;
        private IAudio _doorCloseSfx;
        private IAudio _crossingArmUpSfx;
        private IAudio _crossingArmDownSfx;

        private List<IAudio> _wordAndDistractorsList;    //List of Distractors and Target Words
        private List<IAudio> _syllableAudio;             //List of Syllables as 1s, 2s, 3s, or 4s
        private List<IAudio> _syllableAudioLong;         //List of Syllables as 1ls, 2ls, 3ls, or 4ls
        /// <summary>
        /// Ten narration clips loaded as TutorialAnimationAudio1 to 10; entry i plays together with
        /// _tutorialAnimations[i].
        /// </summary>
        private List<IAudio> _animationAudios;
        #endregion Audio

        /// <summary>
        /// A value of -1 means no choice yet: CheckbtnOnPressed ignores presses while it holds -1,
        /// and AssessmentFinish puts it back to -1 after scoring.
        /// </summary>
        private int _btnSelected = -1;                   //Player's selected buttom
        /// <summary>
        /// Index in the shuffled _wordAndDistractorsList where _wordAudio landed, set at
        /// AssessmentStart interaction 9 and compared with _btnSelected.
        /// </summary>
        private int _correctBtn;                         //The correct button number
        /// <summary>
        /// Zero-based index into Data.Words and into the progress dots; media names use _wordsSeen
        /// + 1, so the first word loads "icon1", "targetword1" and so on.
        /// </summary>
        private int _wordsSeen;                          //Number of words played

        #region Tutorial
        /// <summary>
        /// Entry i holds the animation named TutorialAnimation(i+1); entries are appended one
        /// interaction before they play, and retired entries are disposed but left in the list, so
        /// indexes never shift.
        /// </summary>
        private List<IAnimation> _tutorialAnimations;    //List of animations for tutorial

        private IActivityTimer _tutorialTimer;
        #endregion Tutorial

        private int _randomNumber;                       //generates a random number to use for train color
        protected IText WordTrainWord;                   //Text of the target word in the Word train
        protected List<IText> SyllableTrainText;         //Text of the syllables in their respective trains
        /// <summary>
        /// Set to "_eng" only in InitializeTutorialAnimations; while it stays null, the string
        /// concatenation adds nothing, so animation names get no suffix.
        /// </summary>
        private string _animationsLanguage;              //Are we using the native or target language?
        private int _numOfSyllables;                     //Number of syllables in the target word.
        /// <summary>
        /// Loop counter shared by several states: the tutorial uses it as an animation index (3 to
        /// 4 in TutorialA, 6 to 7 in TutorialB), and the word states use it to step through cars,
        /// syllable clips and choices.
        /// </summary>
        private int _syllablesPlayed;                    //Number of syllables played so far.

        /// <summary>
        /// Syllable strings of the current word, rebuilt in RecordSetup; One and Two are always
        /// added, Three and Four only as the syllable count requires.
        /// </summary>
        private List<string> _syllables;
        /// <summary>
        /// When true, SetTrains uses the two-car word art even for words of three or more
        /// syllables.
        /// </summary>
        protected bool IsPhoneme;

        /// <summary>
        /// Read-only views of private selection and button state for derived classes.
        /// </summary>
        protected IGraphic test_checkbtn { get { return _checkbtn; } }
        protected IGraphic test_recordbtn { get { return _recordbtn; } }
        protected IGraphic[] test_audioBtnList { get { return _audioBtnList; } }
        protected int test_correctBtn { get { return _correctBtn; } }
        protected int test_btnSelected { get { return _btnSelected; } }
        protected int test_wordsSeen { get { return _wordsSeen; } }
        #endregion

        public CombinacionDeSilabasPractica(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory)
            : base(dependencies)
        {
            ProgressDotsFactory = progressDotsFactory;
        }

        /// <summary>
        /// Loads the word data for the current DataSet into Data, which every state indexes by
        /// _wordsSeen.
        /// </summary>
        protected override void Init()
        {
            Data = new CombinacionDeSilabasPracticaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

        #region activity state machine

        #region StateStart
        /// <summary>
        /// Splash and setup: interaction 0 creates progress dots sized by Data.Words.Count and
        /// loads the shared media, 1 shows the splash and places the scene, 2 fades the splash, 3
        /// wires the buttons, and 4 chooses the tutorial or the first word.
        /// </summary>
        [State(ActivityStart)]
        //State 1:
        public void ActivityStart_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _progressDots = ProgressDotsFactory.Create(Data.Words.Count, 5);
                    // The dots are cast to IDownloadable so their download can be waited on before
                    // interaction 1 calls Initialize on them.
                    StateManager.WaitFor(((IDownloadable)_progressDots).Download());
                    InitializeStartingMedia();
                    break;

                case 1:
                    // The splash sits at ZIndex 10 while its audio plays, above the scene pieces
                    // placed later in this same interaction.
                    _splash.Location = Point.Origin;
                    _splash.ZIndex = 10;
                    StateManager.WaitFor(AudioManager.Play(_splashAudio));

                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);

                    _background1.Location = Point.Origin;
                    _stationDoorBackground.Location = new Point(285, 0);
                    _stationDoorRight.Location = Point.Origin;
                    _stationDoorLeft.Location = Point.Origin;
                    _background2.Location = Point.Origin;
                    _background3.Location = Point.Origin;
                    _background4.Location = Point.Origin;
                    _background5.Location = Point.Origin;

                    // Layering: ground and door art at -1, while background4 and background5 sit
                    // at 2 and 3, above the cars, which later use ZIndex 0 to 2.
                    _background1.ZIndex = -1;
                    _stationDoorBackground.ZIndex = -1;
                    _background3.ZIndex = -1;
                    _background4.ZIndex = 2;
                    _background5.ZIndex = 3;

                    // The record button starts at Y 600 and RecordSetup raises it to 355; its
                    // highlight sprite is offset 2 up and 2 left of the button.
                    _recordbtn.Location = new Point(343, 600);
                    _recordbtn.ZIndex = 2;
                    _recordbtn.HighlightSprite.Location = new Point(_recordbtn.X - 2, _recordbtn.Y - 2);
                    _recordbtnPlay.Location = new Point(341, 353);
                    _recordbtnPlay.Visible = false;
                    _recordbtnPlay.ZIndex = 2;

                    // With the registration point on the bar's bottom edge and Rotation -90, the
                    // bar pivots about that edge; AssessmentStart rotates it to 0 with the
                    // crossing-arm-down sound, and AssessmentFinish rotates it back to -90.
                    _listenbar.Location = new Point(-60, 511);
                    _listenbar.RegPoint = new Point(_listenbar.RegPoint.X, _listenbar.Height);
                    _listenbar.ZIndex = 3;
                    _listenbar.Rotation = -90;
                    break;
                case 2:
                    StateManager.WaitFor(_splash.FadeOut(500));
                    break;
                case 3:
                    // The splash is disposed only after its fade has been waited on; the button
                    // handlers attached in this interaction are removed in ActivityEnd.
                    _splash.Dispose();
                    _recordbtn.Pressed += RecordbtnOnPressed;

                    for (var i = 0; i < _audioBtnList.Length; i++)
                    {
                        _audioBtnList[i].Location = new Point(_audioBtnLocations[i].X, _audioBtnLocations[i].Y);
                        _audioBtnList[i].ZIndex = 3;
                        _audioBtnList[i].Pressed += AudioBtnOnPressed;
                        // Choice highlights start invisible; AssessmentStart shows each one while
                        // its clip plays, and AudioBtnOnPressed shows only the pressed one.
                        _audioBtnList[i].Opacity = 0;
                    }

                    // The check button waits at Y 815; AssessmentStart lifts it to 515 and
                    // AssessmentFinish drops it by 300, back to 815.
                    _checkbtn.Location = new Point(351, 815);
                    _checkbtn.ZIndex = 3;
                    _checkbtn.Pressed += CheckbtnOnPressed;

                    _progressDots.Location = new Point(50, 550);

                    // Players with TimesThrough of 4 or more skip the tutorial, so only they hear
                    // instruct1 before the first word.
                    if (TimesThrough >= 4)
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct1));
                    }
                    break;

                case 4:
                    // Example: TimesThrough 2 goes to TutorialA; TimesThrough 4 goes straight to
                    // RecordSetup with _wordsSeen at 0.
                    StateManager.GoToState(TimesThrough < 4 ? TutorialA : RecordSetup);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion StateStart

        #region TutorialA
        /// <summary>
        /// First tutorial half: builds two cars and a two-car word train, plays TutorialAnimation1
        /// to 5 with matching narration, raises the cars and highlights each car in turn.
        /// </summary>
        [State(TutorialA)]
        //State 2:
        public void TutorialA_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Starts at 3 because interaction 7 uses it directly as the animation index
                    // (3, then 4) and subtracts 3 to get the car index (0, then 1).
                    _syllablesPlayed = 3;
                    // Picks the numbered art variant shared by the cars, their highlights and the
                    // word train, so all pieces of one word match.
                    _randomNumber = RandomFactory.Next(1, 4);

                    for (var i = 0; i < NumOfTrainsInTutorial; i++)
                    {
                        var train = InitializeButtonSprite("car" + _randomNumber);
                        TrainList.Add(train);
                    }

                    WordTrain = InitializeGraphic("twoCar" + _randomNumber);
                    break;

                case 1:
                    foreach (IButtonSprite train in TrainList)
                    {
                        // Highlights are created one interaction after the cars;
                        // InitializeTutorial then positions them relative to the cars.
                        train.ButtonHighlight = InitializeGraphic("car" + _randomNumber +"high");
                        
                    }
                    break;

                case 2:
                    // Layout comes first, then the first two animations and all ten narration
                    // clips that interactions 3 onward index.
                    InitializeTutorial();
                    InitializeTutorialAnimations();
                    break;

                case 3:
                    _tutorialAnimations[0].ZIndex = 5;
                    _tutorialAnimations[0].Location = Point.Origin;
                    _tutorialAnimations[0].Visible = true;
                    // Each step waits on its animation, plays the matching narration alongside it
                    // and preloads the animation for a later step; here TutorialAnimation3 becomes
                    // index 2.
                    StateManager.WaitFor(_tutorialAnimations[0].Play(true));
                    AudioManager.Play(_animationAudios[0]);
                    _tutorialAnimations.Add(InitializeAnimation("TutorialAnimation" + 3 + _animationsLanguage));
                    break;

                case 4:
                    _tutorialAnimations[0].Visible = false;
                    _tutorialAnimations[0].Stop();
                    // The previous animation is hidden, stopped and disposed before the next one
                    // is shown, but its list entry stays, keeping indexes aligned with the names.
                    _tutorialAnimations[0].Dispose();
                    _tutorialAnimations[1].ZIndex = 5;
                    _tutorialAnimations[1].Location = Point.Origin;
                    _tutorialAnimations[1].Visible = true;
                    StateManager.WaitFor(_tutorialAnimations[1].Play(true));
                    AudioManager.Play(_animationAudios[1]);
                    _tutorialAnimations.Add(InitializeAnimation("TutorialAnimation" + 4 + _animationsLanguage));
                    break;

                case 5:
                    // Needs WordTrainWord and SyllableTrainText from InitializeTutorial, so it
                    // cannot run before interaction 2.
                    CenterTextOnTrains();
                    WordTrain.RegPoint = new Point(0, WordTrain.Height);
                    // Bottom-edge registration point; the word train waits DistanceToMoveDown
                    // below its tutorial spot until TutorialTimer raises it.
                    WordTrain.Location = new Point(_wordTrainLocationTutorial.X, _wordTrainLocationTutorial.Y + DistanceToMoveDown);
                    WordTrain.ZIndex = 0;

                    for (var i = 0; i < TrainList.Count; i++)
                    {
                        // The cars were placed DistanceToMoveDown below TrainLocations row 0, so
                        // this raises each by 150 with an overshooting ease; both moves are waited
                        // on.
                        StateManager.WaitFor(TrainList[i].MoveTo(TrainLocations[NumOfTrainsInTutorial - 2][i], MoveUpTime, EaseType.EaseOutBack));
                    }
                    AudioManager.PlaySfx(_popUpSfx, .5f);
                    _tutorialAnimations.Add(InitializeAnimation("TutorialAnimation" + 5 + _animationsLanguage));
                    break;

                case 6:
                    _tutorialAnimations[1].Visible = false;
                    _tutorialAnimations[1].Stop();
                    _tutorialAnimations[1].Dispose();
                    _tutorialAnimations[2].ZIndex = 5;
                    _tutorialAnimations[2].Location = Point.Origin;
                    _tutorialAnimations[2].Visible = true;
                    StateManager.WaitFor(_tutorialAnimations[2].Play(true));
                    AudioManager.Play(_animationAudios[2]);
                    _tutorialAnimations.Add(InitializeAnimation("TutorialAnimation" + 6 + _animationsLanguage));
                    break;

                case 7:
                    // Runs twice through the jump from interaction 9: with _syllablesPlayed at 3
                    // it retires animation 2, plays 3 and highlights car 0; at 4 it retires 3,
                    // plays 4 and highlights car 1.
                    _tutorialAnimations[_syllablesPlayed - 1].Visible = false;
                    _tutorialAnimations[_syllablesPlayed - 1].Stop();
                    _tutorialAnimations[_syllablesPlayed - 1].Dispose();
                    _tutorialAnimations[_syllablesPlayed].ZIndex = 5;
                    _tutorialAnimations[_syllablesPlayed].Location = Point.Origin;
                    _tutorialAnimations[_syllablesPlayed].Visible = true;
                    StateManager.WaitFor(_tutorialAnimations[_syllablesPlayed].Play(true));
                    AudioManager.Play(_animationAudios[_syllablesPlayed]);

                    // TutorialAnimation7 (index 6) is preloaded only on the first pass, so it is
                    // added once.
                    if (_syllablesPlayed == 3)
                    {
                        _tutorialAnimations.Add(InitializeAnimation("TutorialAnimation" + 7 + _animationsLanguage));
                    }

                    TrainList[_syllablesPlayed - 3].Highlight();
                    break;

                case 8:
                    StateManager.WaitFor(Delay(MoveDownTime));
                    break;

                case 9:
                    TrainList[_syllablesPlayed - 3].Unhighlight();

                    // The loop stops once _syllablesPlayed reaches 4; the cars then go to ZIndex 2
                    // and interaction 10 moves on.
                    if (_syllablesPlayed < 4)
                    {
                        _syllablesPlayed++;
                        StateManager.GoToInteraction(7);
                    }
                    else
                    {
                        foreach (IButtonSprite train in TrainList)
                        {
                            train.ZIndex = 2;
                        }
                    }
                    break;

                case 10:
                    StateManager.GoToState(TutorialB);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion TutorialA

        #region TutorialB
        /// <summary>
        /// Second tutorial half: plays TutorialAnimation6 to 10, slides the two cars together,
        /// lowers them, raises and lowers the word train through a timer, then disposes all
        /// tutorial pieces.
        /// </summary>
        [State(TutorialB)]
        //State 3:
        public void TutorialB_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Continues the animation chain from TutorialA: index 4 (TutorialAnimation5)
                    // is retired and index 5 plays; TutorialAnimation8 and 9 are queued as indexes
                    // 7 and 8.
                    _tutorialAnimations[4].Visible = false;
                    _tutorialAnimations[4].Stop();
                    _tutorialAnimations[4].Dispose();
                    _tutorialAnimations[5].ZIndex = 5;
                    _tutorialAnimations[5].Location = Point.Origin;
                    _tutorialAnimations[5].Visible = true;

                    StateManager.WaitFor(_tutorialAnimations[5].Play(true));
                    AudioManager.Play(_animationAudios[5]);
                    _tutorialAnimations.Add(InitializeAnimation("TutorialAnimation" + 8 + _animationsLanguage));
                    _tutorialAnimations.Add(InitializeAnimation("TutorialAnimation" + 9 + _animationsLanguage));

                    // 4 + 2 = 6, the next animation index; interaction 1 maps it to car 0 through
                    // _syllablesPlayed - 6.
                    _syllablesPlayed += 2;
                    // The cars drop back to ZIndex 0 before they slide, reversing the 2 set at the
                    // end of TutorialA.
                    TrainList[0].ZIndex = 0;
                    TrainList[1].ZIndex = 0;
                    break;

                case 1:
                    _tutorialAnimations[_syllablesPlayed - 1].Visible = false;
                    _tutorialAnimations[_syllablesPlayed - 1].Stop();
                    _tutorialAnimations[_syllablesPlayed - 1].Dispose();
                    _tutorialAnimations[_syllablesPlayed].ZIndex = 5;
                    _tutorialAnimations[_syllablesPlayed].Location = Point.Origin;
                    _tutorialAnimations[_syllablesPlayed].Visible = true;
                    StateManager.WaitFor(_tutorialAnimations[_syllablesPlayed].Play(true));
                    AudioManager.Play(_animationAudios[_syllablesPlayed]);

                    // The slide is not waited on; only the animation is. Example: at 7 the second
                    // car moves to (395, 312).
                    TrainList[_syllablesPlayed - 6].MoveTo(_combiningTrainsLocationTutorial[_syllablesPlayed - 6], 600, EaseType.EaseNone);

                    if (_syllablesPlayed == 6)
                    {
                        // TutorialAnimation10 lands at index 9, added on the first pass only.
                        _tutorialAnimations.Add(InitializeAnimation("TutorialAnimation" + 10 + _animationsLanguage));
                    }

                    AudioManager.PlaySfx(_trainClickSfx, .5f);

                    break;

                case 2:
                    // Interaction 1 runs for 6 and 7; at 7 control falls through to interaction 3.
                    if (_syllablesPlayed < 7)
                    {
                        _syllablesPlayed++;
                        StateManager.GoToInteraction(1);
                    }
                    break;

                case 3:
                    // Reset so that RecordSetup's syllable loop starts at car 0.
                    _syllablesPlayed = 0;

                    for (var i = 0; i < TrainList.Count; i++)
                    {
                        // Lowers each car by DistanceToMoveDown from where it now stands.
                        StateManager.WaitFor(TrainList[i].MoveTo(
                        new Point(TrainList[i].X, TrainList[i].Y + DistanceToMoveDown), MoveDownTime, EaseType.EaseNone));
                    }

                    // Created here but started in interaction 4, so the word train rises
                    // TutorialTimerTime after animation index 8 begins.
                    _tutorialTimer = InitializeActivityTimer(TutorialTimerTime, TutorialTimer);
                    break;

                case 4:
                    _tutorialAnimations[7].Visible = false;
                    _tutorialAnimations[7].Stop();
                    _tutorialAnimations[7].Dispose();
                    _tutorialAnimations[8].ZIndex = 5;
                    _tutorialAnimations[8].Location = Point.Origin;
                    _tutorialAnimations[8].Visible = true;
                    StateManager.WaitFor(_tutorialAnimations[8].Play(true));
                    AudioManager.Play(_animationAudios[8]);

                    _tutorialTimer.Start();
                    break;

                case 5:
                    _tutorialAnimations[8].Visible = false;
                    _tutorialAnimations[8].Stop();
                    _tutorialAnimations[8].Dispose();
                    _tutorialAnimations[9].ZIndex = 5;
                    _tutorialAnimations[9].Location = Point.Origin;
                    _tutorialAnimations[9].Visible = true;
                    StateManager.WaitFor(_tutorialAnimations[9].Play(true));
                    AudioManager.Play(_animationAudios[9]);
                    break;

                case 6:
                    // Animation index 9 moves down while the word train returns to its lowered
                    // spot; only the word train move is waited on.
                    _tutorialAnimations[9].MoveTo(new Point(0, 400), MoveDownTime, EaseType.EaseNone);
                    StateManager.WaitFor(WordTrain.MoveTo(new Point(_wordTrainLocationTutorial.X, _wordTrainLocationTutorial.Y + DistanceToMoveDown), MoveDownTime, EaseType.EaseNone));
                    break;

                case 7:
                    // The timer is disposed before the word train it moves.
                    _tutorialTimer.Dispose();
                    _tutorialAnimations[9].Stop();
                    _tutorialAnimations[9].Dispose();

                    WordTrain.Dispose();
                    foreach (var train in TrainList)
                    {
                        train.Dispose();
                        train.ButtonHighlight.Dispose();
                    }
                    // The lists are cleared so that RecordSetup adds the first word's cars from
                    // index 0.
                    TrainList.Clear();
                    SyllableTrainText.Clear();
                    break;

                case 8:
                    StateManager.GoToState(RecordSetup);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region RecordSetup
        //State 4:
        [State(RecordSetup)]
        public void RecordSetup_State()
        {
            // Per word: gathers the syllables, builds cars and media through SetTrains, raises the
            // cars, plays each syllable with its car highlighted, then raises and flashes the
            // record button and waits for input.
            switch (StateManager.Interaction)
            {
                case 0:
                    // The check button stays gray until a choice is made during AssessmentStart.
                    _checkbtn.Gray();

                    _randomNumber = RandomFactory.Next(1, 4);
                    _syllables = new List<string>();

                    // The count drives every array row below (index count minus 2), so it must be
                    // 2, 3 or 4. Example: 4 adds One, Two, Three and Four.
                    _numOfSyllables = Data.Words[_wordsSeen].NumOfSyllables;
                    _syllables.Add(Data.Words[_wordsSeen].One);
                    _syllables.Add(Data.Words[_wordsSeen].Two);

                    if (_numOfSyllables > 2)
                        _syllables.Add(Data.Words[_wordsSeen].Three);

                    if (_numOfSyllables > 3)
                        _syllables.Add(Data.Words[_wordsSeen].Four);

                    // One car per syllable; their highlights are added in the next interaction,
                    // and SetTrains does the layout.
                    for (var i = 0; i < _numOfSyllables; i++)
                    {
                        var train = InitializeButtonSprite("car" + _randomNumber);
                        TrainList.Add(train);
                    }
                    break;

                case 1:
                    foreach (IButtonSprite train in TrainList)
                    {
                        train.ButtonHighlight = InitializeGraphic("car" + _randomNumber + "high");
                    }
                    break;
                case 2:
                    foreach (IButtonSprite train in TrainList)
                    {
                        train.ZIndex = 1;
                        // Press handlers let the player replay a syllable by pressing its car;
                        // AssessmentFinish removes them before the cars are disposed.
                        train.PressBegan += TrainOnPressBegan;
                        train.PressEnded += TrainOnPressedEnded;
                        train.Enable();
                    }
                    // SetTrains needs the cars and highlights from interactions 0 and 1, and also
                    // loads this word's icon, word train, text and audio.
                    SetTrains();
                    break;

                case 3:
                    CenterTextOnTrains();
                    _icon.ZIndex = -1;
                    WordTrain.RegPoint = new Point(0, WordTrain.Height);
                    // The word train rests DistanceToMoveDown below its row position until
                    // AssessmentFinish raises it. Example: 2 syllables give (250, 651).
                    WordTrain.Location = new Point(_wordTrainLocation[_numOfSyllables - 2].X, _wordTrainLocation[_numOfSyllables - 2].Y + DistanceToMoveDown);
                    WordTrain.ZIndex = 2;

                    for (var i = 0; i < _numOfSyllables; i++)
                    {
                        // Raises each car by DistanceToMoveDown to its TrainLocations row, undoing
                        // the offset SetTrains added.
                        StateManager.WaitFor(TrainList[i].MoveTo(new Point(TrainList[i].X, TrainList[i].Y - DistanceToMoveDown), MoveUpTime, EaseType.EaseOutBack));
                    }
                    AudioManager.PlaySfx(_popUpSfx, .5f);
                    break;

                case 4:
                    // The icon was created in SetTrains and placed at ZIndex -1; centering its
                    // registration point makes _iconLocation its centre.
                    _icon.CenterRegPoint();
                    _icon.Location = _iconLocation;
                    StateManager.WaitFor(AudioManager.Play(_instruct4));
                    break;

                case 5:
                    // The loop over interactions 5 to 7 plays syllable clip i with car i
                    // highlighted; _syllablesPlayed is 0 on arrival from the tutorial,
                    // ActivityStart or AssessmentFinish.
                    StateManager.WaitFor(AudioManager.Play(_syllableAudio[_syllablesPlayed]));
                    TrainList[_syllablesPlayed].Highlight();
                    break;

                case 6:
                    StateManager.WaitFor(Delay(MoveDownTime));
                    break;

                case 7:
                    TrainList[_syllablesPlayed].Unhighlight();

                    // Example: 3 syllables run the loop for 0, 1 and 2; at 2 control falls through
                    // to interaction 8.
                    if (_syllablesPlayed < _numOfSyllables - 1)
                    {
                        _syllablesPlayed++;
                        StateManager.GoToInteraction(5);
                    }
                    break;

                case 8:
                    // Reset for AssessmentStart's syllable loop.
                    _syllablesPlayed = 0;

                    StateManager.WaitFor(_recordbtn.MoveTo(
                                        new Point(_recordbtn.X, 355), MoveUpTime, EaseType.EaseOutBack));
                    AudioManager.PlaySfx(_popUpSfx, .5f);
                    break;

                case 9:
                    // Not waited on, so interaction 10 enables input while the instructions are
                    // still playing; instruct10 is registered as the last instruction.
                    AudioManager.Play(new AudioSequence(_instruct5, _instruct10));
                    AudioManager.SetLastInstruction(_instruct10);
                    _recordbtn.StartFlashing();
                    _recordbtn.Enable();
                    break;

                //Enable user input and set a Fifteen Second Timeout.
                case 10:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion RecordSetup

        #region RecordStart
        //State 5:
        [State(RecordStart)]
        public void RecordStart_State()
        {
            // Records the spoken word: stops prompts, records across a 4000 delay, plays the
            // recording back if one was captured, stores it, and lowers the record button.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    AudioManager.InterruptAllAudio();
                    _recordbtn.StopFlashing();
                    break;

                case 1:
                    // Recordings are keyed by the accent-stripped target word; every later lookup
                    // uses the same RemoveAccents result, so the keys match.
                    RecordingManager.Start(RemoveAccents(Data.Words[_wordsSeen].TargetWord));
                    break;

                case 2:
                    StateManager.WaitFor(Delay(4000));
                    break;

                case 3:
                    RecordingManager.Stop();
                    StateManager.WaitFor(Delay(MoveDownTime));
                    break;

                case 4:
                    _recordbtnPlay.Visible = true;
                    // If nothing is stored under the key, playback and storage are skipped and the
                    // flow still reaches AssessmentStart.
                    if (RecordingManager.Contains(RemoveAccents(Data.Words[_wordsSeen].TargetWord)))
                    {
                        StateManager.WaitFor(RecordingManager.PlayRecording(RemoveAccents(Data.Words[_wordsSeen].TargetWord)));
                    }
                    break;

                case 5:
                    if (RecordingManager.Contains(RemoveAccents(Data.Words[_wordsSeen].TargetWord)))
                    {
                        StoreAudioRecording();
                    }
                    _recordbtnPlay.Visible = false;
                    // Returns the button to its starting Y of 600; this move is waited on.
                    StateManager.WaitFor(_recordbtn.MoveTo(
                        new Point(_recordbtn.X, 600), MoveDownTime));
                    break;

                case 6:
                    StateManager.GoToState(AssessmentStart);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion RecordStart

        #region AssessmentStart
        //State 6:
        [State(AssessmentStart)]
        public void AssessmentStart_State()
        {
            // Listening check: hides the word train, lowers the bar and raises the check button,
            // replays the syllables, shuffles the target and two distractors, plays each with its
            // highlight shown, then records where the target landed and waits for a choice.
            switch (StateManager.Interaction)
            {
                case 0:
                    WordTrain.Visible = false;

                    foreach (IGraphic btn in _audioBtnList)
                    {
                        // Choice buttons are enabled now but stay at opacity 0 until previewed or
                        // pressed.
                        btn.Enable();
                    }

                    // Only the bar rotation is waited on; the check button and background5 move at
                    // the same time.
                    StateManager.WaitFor(_listenbar.RotateTo(0, 1500, EaseType.EaseOutBack));
                    _checkbtn.MoveTo(new Point(_checkbtn.X, 515), 750, EaseType.EaseOutBack);
                    _background5.MoveTo(new Point(0, 200), 750, EaseType.EaseNone);
                    AudioManager.PlaySfx(_crossingArmDownSfx, 0.5f);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct6));
                    break;

                case 2:
                    // Same syllable loop as RecordSetup interactions 5 to 7, starting from the 0
                    // left by RecordSetup interaction 8.
                    StateManager.WaitFor(AudioManager.Play(_syllableAudio[_syllablesPlayed]));
                    TrainList[_syllablesPlayed].Highlight();
                    break;

                case 3:
                    StateManager.WaitFor(Delay(MoveDownTime));
                    break;

                case 4:
                    TrainList[_syllablesPlayed].Unhighlight();

                    if (_syllablesPlayed < _numOfSyllables - 1)
                    {
                        _syllablesPlayed++;
                        StateManager.GoToInteraction(2);
                    }
                    else
                    {
                        // The cars go to ZIndex 2 after the last syllable.
                        foreach(IButtonSprite train in TrainList)
                        {
                            train.ZIndex = 2;
                        }
                    }
                    break;

                case 5:
                    _syllablesPlayed = 0;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));
                    // The shuffle runs before any choice is previewed, so button i plays list
                    // entry i both in the preview loop and in AudioBtnOnPressed.
                    _wordAndDistractorsList.Shuffle(RandomFactory);
                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.Play(_wordAndDistractorsList[_syllablesPlayed]));
                    // The loop over interactions 6 to 8 runs once per button, three times, showing
                    // each highlight while its clip plays.
                    _audioBtnList[_syllablesPlayed].Opacity = 100;
                    break;

                case 7:
                    StateManager.WaitFor(Delay(MoveDownTime));
                    break;

                case 8:
                    _audioBtnList[_syllablesPlayed].Opacity = 0;

                    if (_syllablesPlayed < _audioBtnList.Length - 1)
                    {
                        _syllablesPlayed++;
                        StateManager.GoToInteraction(6);
                    }
                    break;

                case 9:
                    // A reference comparison finds the target's position after the shuffle.
                    // Example: the order [distractor2, target, distractor1] gives _correctBtn 1.
                    for (var i = 0; i < _wordAndDistractorsList.Count; i++)
                    {
                        if (_wordAndDistractorsList[i] == _wordAudio)
                        {
                            _correctBtn = i;
                        }
                    }
                    _syllablesPlayed = 0;
                    break;

                //Instruction: Select the the correct picture for the word?
                case 10:
                    // The instruction plays without a wait; AudioManager_AudioStarted and
                    // AudioManager_AudioStopped flash and un-gray the check button while it runs.
                    AudioManager.Play(_instruct8);
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion AssessmentStart

        #region AssessmentFinish
        //State 7:
        [State(AssessmentFinish)]
        public void AssessmentFinish_State()
        {
            switch (StateManager.Interaction)
            {
                // Disable check button and audio buttons
                // Set ProgressDot
                case 0:
                    _checkbtn.Disable();
                    foreach (IGraphic btn in _audioBtnList)
                    {
                        btn.Disable();
                        btn.Opacity = 0;
                    }

                    DisableUserInput();

                    // Scores the choice against _correctBtn and marks progress dot _wordsSeen as
                    // correct or incorrect.
                    if (_btnSelected == _correctBtn)
                    {
                        AudioManager.PlaySfx(_correct, .5f);
                        _progressDots.SetStatus(ProgressDotStatus.AssessCorrect, _wordsSeen);
                        // Dictionary.Add throws ArgumentException on a repeated key, so each word
                        // in a scored dataset needs its own SkillName.
                        if (DataSet > 13)
                        {
                            _scoring.Add(Data.Words[_wordsSeen].SkillName, true);
                        }
                    }
                    else
                    {
                        AudioManager.PlaySfx(_incorrect, .5f);
                        _progressDots.SetStatus(ProgressDotStatus.AssessIncorrect, _wordsSeen);
                        if (DataSet > 13)
                        {
                            _scoring.Add(Data.Words[_wordsSeen].SkillName, false);
                        }
                    }

                    // Reverses AssessmentStart: the bar goes back to -90, the check button drops
                    // 300 (515 to 815), and background5 returns to the origin.
                    StateManager.WaitFor(_listenbar.RotateTo(-90, 1000, EaseType.EaseOutBack));
                    _checkbtn.MoveTo(new Point(_checkbtn.X, _checkbtn.Y + 300), 500, EaseType.EaseNone);
                    _background5.MoveTo(Point.Origin, 500, EaseType.EaseNone);
                    AudioManager.PlaySfx(_crossingArmUpSfx, 0.5f);
                    break;

                // Make Wordtrain visible and play the word
                case 1:
                    WordTrain.Visible = true;
                    // Cleared here so that CheckbtnOnPressed ignores presses until the next word
                    // gets a new choice.
                    _btnSelected = -1;

                    StateManager.WaitFor(AudioManager.Play(_syllableAudioLong[_syllablesPlayed]));
                    // The cars slide into the combining row one by one as each long syllable
                    // plays. Example: with 4 syllables, car 2 goes to (397, 501).
                    TrainList[_syllablesPlayed].MoveTo(_combiningTrainsLocation[_numOfSyllables - 2][_syllablesPlayed], 600, EaseType.EaseNone);
                    AudioManager.PlaySfx(_trainClickSfx, .5f);
                    break;

                // If we are not finished playing syllables
                // Increment syllablesPlayed and move to the next syllable
                case 2:
                    if (_syllablesPlayed < _numOfSyllables - 1)
                    {
                        _syllablesPlayed++;
                        StateManager.GoToInteraction(1);
                    }
                    break;

                // Reset syllablesPlayed
                // Move syllable trains back down to reset them
                case 3:
                    _syllablesPlayed = 0;

                    foreach (var train in TrainList)
                    {
                        // Lowers each car by DistanceToMoveDown from its combining position.
                        StateManager.WaitFor(train.MoveTo(new Point(train.X, train.Y + DistanceToMoveDown), MoveDownTime, EaseType.EaseNone));
                    }
                    break;

                // Move word train back up and play pop up sound effect
                case 4:
                    // Raises the word train from its lowered spot to _wordTrainLocation[count -
                    // 2].
                    StateManager.WaitFor(WordTrain.MoveTo(_wordTrainLocation[_numOfSyllables - 2], MoveUpTime, EaseType.EaseOutBack));
                    AudioManager.PlaySfx(_popUpSfx, .5f);
                    break;

                // Play target word
                case 5:
                    StateManager.WaitFor(AudioManager.Play(_wordAudio));
                    break;

                // Wait 2 seconds after playing target word
                // Open WordTrain doors and play door open sound effect
                case 6:
                    StateManager.WaitFor(Delay(2000));
                    // The doors slide 100 apart while the 2000 delay runs; interaction 7 slides
                    // them back by the same 100, so they end where they started.
                    _stationDoorLeft.MoveTo(new Point(_stationDoorLeft.X - 100, _stationDoorLeft.Y), MoveUpTime, EaseType.EaseNone);
                    _stationDoorRight.MoveTo(new Point(_stationDoorRight.X + 100, _stationDoorRight.Y), MoveUpTime, EaseType.EaseNone);
                    AudioManager.PlaySfx(_doorOpenSfx, .5f);
                    break;

                // Move Wordtrain down, close WordTrain doors,
                // and play door close sound effect
                case 7:
                    // Lowers the word train back to the spot where RecordSetup placed it.
                    StateManager.WaitFor(WordTrain.MoveTo(new Point(_wordTrainLocation[_numOfSyllables - 2].X, _wordTrainLocation[_numOfSyllables - 2].Y + DistanceToMoveDown), MoveUpTime, EaseType.EaseNone));
                    _stationDoorLeft.MoveTo(new Point(_stationDoorLeft.X + 100, _stationDoorLeft.Y), MoveUpTime, EaseType.EaseNone);
                    _stationDoorRight.MoveTo(new Point(_stationDoorRight.X - 100, _stationDoorRight.Y), MoveUpTime, EaseType.EaseNone);
                    AudioManager.PlaySfx(_doorCloseSfx, .5f);
                    break;

                // Dispose of the graphics for this word
                case 8:
                    _icon.Dispose();
                    WordTrain.Dispose();
                    
                    foreach (IButtonSprite train in TrainList)
                    {
                        train.PressBegan -= TrainOnPressBegan;
                        train.PressEnded -= TrainOnPressedEnded;
                        // Each car is unsubscribed before disposal; its highlight is disposed
                        // separately.
                        train.Dispose();
                        train.ButtonHighlight.Dispose();
                    }

                    TrainList.Clear();
                    SyllableTrainText.Clear();
                    break;

                // If we have played through all the words in the dataset, go to State.8 ActivityEnd.
                // Else GoToState.4 
                case 9:
                    // Example: with 5 words, RecordSetup runs for _wordsSeen 0 to 4; after the
                    // word at 4 the activity ends.
                    if (_wordsSeen < Data.Words.Count - 1)
                    {
                        _wordsSeen++;
                        StateManager.GoToState(RecordSetup);
                    }
                    else
                    {
                        StateManager.GoToState(ActivityEnd);
                    }
                    break; 

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion AssessmentFinish
        #region ActivityEnd
        [State(ActivityEnd)]
        //State 8:
        public void ActivityEnd_State()
        {
            // Removes the button handlers attached in ActivityStart, plays the closing
            // instruction, submits mastery scores when they were collected, then enables and
            // flashes the Okay button.
            switch (StateManager.Interaction)
            {
                case 0:
                    _recordbtn.Pressed -= RecordbtnOnPressed;
                    _checkbtn.Pressed -= CheckbtnOnPressed;

                    for (int i = 0; i < _audioBtnList.Length; i++)
                    {
                        _audioBtnList[i].Pressed -= AudioBtnOnPressed;
                    }

                    // Loaded only here, then played as the instruction in interaction 1.
                    _letsgo = InitializeAudio("SW_lets_go_esp", type: AudioType.Word);
                    StateManager.WaitFor(AudioManager.Play(_instruct9));

                    // Same DataSet > 13 condition as in AssessmentFinish, so scores are sent only
                    // when they were collected.
                    if (DataSet > 13)
                    {
                        SetMasteryScoresData(_scoring);
                    }
                    break;

                case 1:
                    EnableUserInput(15000);
                    AudioManager.PlayInstruction(_letsgo);
                    NavBar.EnableButton(NavBarButton.Okay);
                    NavBar.LegacyShow(false);
                    NavBar.StartFlashing(NavBarButton.Okay);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        //This is needed.  It is the only way out of the ActivityEnd state
        public override void OnLetsGoButton()
        {
            // Disposes the scene pieces created in InitializeStartingMedia, including the
            // highlight and gray sprites attached to the buttons, before the base handler runs.
            _background1.Dispose();
            _background2.Dispose();
            _background3.Dispose();
            _background4.Dispose();
            _background5.Dispose();
            _stationDoorBackground.Dispose();
            _stationDoorRight.Dispose();
            _stationDoorLeft.Dispose();
            _recordbtn.Dispose();
            _recordbtn.HighlightSprite.Dispose();
            _recordbtnPlay.Dispose();
            _listenbar.Dispose();
            _checkbtn.Dispose();
            _checkbtn.HighlightSprite.Dispose();
            _checkbtn.GraySprite.Dispose();
            foreach (IGraphic btn in _audioBtnList)
            {
                btn.Dispose();
            }
            _progressDots.Dispose();
            base.OnLetsGoButton();
        }
        #endregion ActivityEnd

        #endregion activity state machine
        #region helper methods

        //Highlights the check mark while its audio instruction is playing.
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // When instruct8 starts and the check button is not enabled yet, it is un-grayed only
            // while the instruction plays; AudioManager_AudioStopped grays it again if it is still
            // disabled.
            if (e.Audio == _instruct8)
            {
                if (!_checkbtn.IsEnabled)
                {
                    _checkbtn.Ungray();
                }
                _checkbtn.StartFlashing();
            }

            base.AudioManager_AudioStarted(sender, e);
        }

        //Unhighlights the check mark after its audio instruction has been played.
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // A check button that a choice enabled during the instruction keeps its normal look
            // here.
            if (e.Audio == _instruct8)
            {
                if (!_checkbtn.IsEnabled)
                {
                    _checkbtn.Gray();
                }
                _checkbtn.StopFlashing();
            }

            base.AudioManager_AudioStopped(sender, e);
        }

        //Moves the wordtrain up and plays the word.
        private void TutorialTimer(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            // Not waited on; TutorialB interaction 6 later lowers the word train again.
            WordTrain.MoveTo(_wordTrainLocationTutorial, MoveUpTime, EaseType.EaseOutBack);
            AudioManager.PlaySfx(_popUpSfx, .5f);
        }

        private void CheckbtnOnPressed(object sender, Manager.PressEventArgs pressEventArgs)
        {
            // A press does nothing until an audio button has set _btnSelected.
            if (_btnSelected != -1)
            {
                StateManager.GoToState(AssessmentFinish);
            }
        }

        private void AudioBtnOnPressed(object sender, Manager.PressEventArgs pressEventArgs)
        {
            // Senders that are not graphics are ignored.
            var btn = sender as IGraphic;
            if (btn == null) return;

            for (var i = 0; i < _audioBtnList.Length; i++)
            {
                // Every other button is hidden, so only the latest choice stays visible.
                if (btn != _audioBtnList[i])
                {
                    _audioBtnList[i].Opacity = 0;
                    continue;
                }

                AudioManager.Play(_wordAndDistractorsList[i]);
                btn.Opacity = 100;
                _btnSelected = i;

                // Only a choice made while the button is grayed enables it and makes instruct8 the
                // instruction to replay; later choices only switch the selection.
                if (!_checkbtn.IsGrayed) continue;
                _checkbtn.Enable();
                _checkbtn.Ungray();
                _checkbtn.StopFlashing();
                AudioManager.SetLastInstruction(_instruct8);
            }
        }

        private void TrainOnPressBegan(object sender, Manager.PressEventArgs pressEventArgs)
        {
            var train = sender as IButtonSprite;
            if (train == null) return;
            train.Highlight();
            // IndexOf maps the car to its syllable clip, which relies on TrainList and
            // _syllableAudio being built in the same order.
            AudioManager.Play(_syllableAudio[TrainList.IndexOf(train)]);
        }

        //Removes highlighting for syllable train buttons when they are released.
        private void TrainOnPressedEnded(object sender, Manager.PressEventArgs pressEventArgs)
        {
            var train = sender as IButtonSprite;
            if (train == null) return;
            train.Unhighlight();
        }

        //pressing the record button advances the assessment to state 5 so that the user can record their words
        private void RecordbtnOnPressed(object sender, Manager.PressEventArgs pressEventArgs)
        {
            StateManager.GoToState(RecordStart);
        }

        private void CenterTextOnTrains()
        {
            // Needs WordTrainWord to be set, and runs after each text has been parented to its
            // car.
            foreach (IText text in SyllableTrainText)
            {
                text.CenterOnParent();
                text.Y = OffsetFromParentOntrains;
            }

            WordTrainWord.CenterOnParent();
            WordTrainWord.Y = OffsetFromParentOntrains;
        }

        //Initializes Tutorial Graphics, Text, and Animations
        protected virtual void InitializeTutorial()
        {
            // Places the tutorial cars at TrainLocations row 0 with a bottom-edge registration
            // point; each highlight is set (-5, -6) from that raised spot.
            for (int i = 0; i < NumOfTrainsInTutorial; i++)
            {
                TrainList[i].RegPoint = new Point(0, TrainList[i].Height);
                TrainList[i].Location = TrainLocations[0][i];

                TrainList[i].ButtonHighlight.RegPoint = new Point(0, TrainList[i].Height);
                TrainList[i].ButtonHighlight.Location = new Point(TrainList[i].Location.X - 5, TrainList[i].Location.Y - 6);
                TrainList[i].ButtonHighlight.Visible = false;

                // The car is lowered after its highlight is placed, so the highlight already
                // matches where TutorialA's raise moves the car.
                TrainList[i].Y = TrainList[i].Y + DistanceToMoveDown;
                TrainList[i].ZIndex = 1;
            }

            //Train 1 text - me, train 2 text- sa...
            var text1 = InitializeText("me", Fontsize, TrainList[0]);
            // Each text is parented to its car so CenterTextOnTrains can centre it there.
            var text2 = InitializeText("sa", Fontsize, TrainList[1]);

            SyllableTrainText.Add(text1);
            SyllableTrainText.Add(text2);

            //WordTrain text -mesa
            WordTrainWord = InitializeText("mesa", Fontsize, WordTrain);
        }

        // Apart from InitializeTutorial, so a tutorial that lays out its own cars (the sounds
        // one) still gets the animations and audio the tutorial states play.
        private void InitializeTutorialAnimations()
        {
            // English animations are used only for English-L1 students whose TimesThrough is below
            // the fade threshold.
            if (Student.L1 == Language.English && TimesThrough < AudioManager.GetFadeL1TimesThrough())
            {
                _animationsLanguage = "_eng";
            }

            // Capacity 10 matches the ten animations the tutorial appends in total, though only
            // the first two are added here.
            _tutorialAnimations = new List<IAnimation>(10);

            _tutorialAnimations.Add(InitializeAnimation("TutorialAnimation" + 1 + _animationsLanguage));
            _tutorialAnimations.Add(InitializeAnimation("TutorialAnimation" + 2 + _animationsLanguage));

            _animationAudios = new List<IAudio>();
            // All ten narration clips are loaded up front and numbered 1 to 10, so index i matches
            // animation i + 1.
            for (int i = 1; i <= 10; i++)
            {
                IAudio anAudio = InitializeAudio("TutorialAnimationAudio" + i);
                _animationAudios.Add(anAudio);
            }
        }

        private string RemoveAccents(string word)
        {
            // Only the first accent found, in the order ñ, é, ú, á, í, ó, is replaced, at every
            // occurrence; other accents stay. Example: a word containing both ñ and ó keeps its ó.
            string newWord = word;

            if (newWord.Contains("ñ"))
            {
                newWord = newWord.Replace("ñ", "n");
            }
            else if (newWord.Contains("é"))
            {
                newWord = newWord.Replace("é", "e");
            }
            else if (newWord.Contains("ú"))
            {
                newWord = newWord.Replace("ú", "u");
            }
            else if (newWord.Contains("á"))
            {
                newWord = newWord.Replace("á", "a");
            }
            else if (newWord.Contains("í"))
            {
                newWord = newWord.Replace("í", "i");
            }

            else if (newWord.Contains("ó"))
            {
                newWord = newWord.Replace("ó", "o");
            }

            return newWord;
        }

        // Store student's recording for this particular word
        private void StoreAudioRecording()
        {
            // The raw data is fetched with the accent-stripped key, while the stored name keeps
            // the original TargetWord.
            StoreRecordings(new RecordingInfo
            {
                RawAudioData = RecordingManager.GetRawAudioData(RemoveAccents(Data.Words[_wordsSeen].TargetWord)),
                RecordingName = Data.Words[_wordsSeen].TargetWord
            });
        }

        //Initializes graphics and text that are specific to each trial
        private void SetTrains()
        {
            // Icon names are 1-based: _wordsSeen 0 loads "icon1".
            _icon = InitializeGraphic("icon" + (_wordsSeen + 1));

            // Example: 3 or 4 syllables with IsPhoneme false use threeCar; 2 syllables, or
            // IsPhoneme true, use twoCar.
            if (_numOfSyllables > 2 && !IsPhoneme)
            {
                WordTrain = InitializeGraphic("threeCar" + _randomNumber);
            }
            else
            {
                WordTrain = InitializeGraphic("twoCar" + _randomNumber);
            }

            //targetword text
            WordTrainWord = InitializeText(Data.Words[_wordsSeen].TargetWord, Fontsize, WordTrain);

            //syllables text
            for (int i = 0; i < _numOfSyllables; i++)
            {
                IText trainText = InitializeText(_syllables[i], Fontsize, TrainList[i]);
                SyllableTrainText.Add(trainText);

                TrainList[i].RegPoint = new Point(0, TrainList[i].Height);
                // Placed DistanceToMoveDown below the row position; RecordSetup interaction 3
                // raises it.
                TrainList[i].Location = new Point(TrainLocations[_numOfSyllables - 2][i].X, TrainLocations[_numOfSyllables - 2][i].Y + DistanceToMoveDown);

                TrainList[i].ButtonHighlight.RegPoint = new Point(0, TrainList[i].Height);
                // The car's current Y includes the downward offset, so subtracting
                // DistanceToMoveDown puts the highlight (-5, -6) from where the car will end up.
                TrainList[i].ButtonHighlight.Location = new Point(TrainList[i].Location.X - 5, TrainList[i].Location.Y - DistanceToMoveDown - 6);
                TrainList[i].ButtonHighlight.Visible = false;
            }

            _syllableAudio = new List<IAudio>();
            _syllableAudioLong = new List<IAudio>();
            // j equals i + 1, which gives 1-based clip names: the second syllable of the first
            // word loads "syllable2word1" and "syllablelong2word1".
            int j = 1;
            for (int i = 0; i < _numOfSyllables; i++)
            {
                IAudio normalSyllable = InitializeAudio("syllable" + j + "word" + (_wordsSeen + 1), type: AudioType.Word);
                IAudio normalSyllableLonger = InitializeAudio("syllablelong" + j + "word" + (_wordsSeen + 1), type: AudioType.Word);

                _syllableAudio.Add(normalSyllable);
                _syllableAudioLong.Add(normalSyllableLonger);
                j++;
            }

            _distractor1 = InitializeAudio("distractor1word" + (_wordsSeen + 1), type: AudioType.Word);
            _distractor2 = InitializeAudio("distractor2word" + (_wordsSeen + 1), type: AudioType.Word);
            _wordAudio = InitializeAudio("targetword" + (_wordsSeen + 1), type: AudioType.Word);

            // The target comes first; AssessmentStart shuffles this list and then searches it for
            // _wordAudio.
            _wordAndDistractorsList = new List<IAudio> { _wordAudio, _distractor1, _distractor2 };
        }

        //Initializes graphics that will be seen before the graphics that are specific to each trial
        private void InitializeStartingMedia()
        {
            // Runs once in ActivityStart interaction 0; per-word media comes later from SetTrains.
            _splash = InitializeGraphic("splash");

            _splashAudio = InitializeAudio("splashAudio", type: AudioType.Word);
            _instruct1 = InitializeAudio("SW_instruct_1");
            _instruct4 = InitializeAudio("SW_instruct_4");
            _instruct5 = InitializeAudio("SW_instruct_5");
            _instruct6 = InitializeAudio("SW_instruct_6");
            _instruct7 = InitializeAudio("SW_instruct_7");
            _instruct8 = InitializeAudio("SW_instruct_8");
            _instruct9 = InitializeAudio("SW_instruct_9", type: AudioType.Word);
            _instruct10 = InitializeAudio("SW_instruct_10");
            _correct = InitializeAudio("correct", type: AudioType.RadioSFX);
            _incorrect = InitializeAudio("incorrect", type: AudioType.RadioSFX);
            _popUpSfx = InitializeAudio("popUp_sfx", type: AudioType.RadioSFX);
            _trainClickSfx = InitializeAudio("trainClick_sfx", type: AudioType.RadioSFX);
            _doorOpenSfx = InitializeAudio("doorOpen_sfx", type: AudioType.RadioSFX);
            _doorCloseSfx = InitializeAudio("doorClose_sfx", type: AudioType.RadioSFX);
            _crossingArmUpSfx = InitializeAudio("crossingArmUp_sfx", type: AudioType.RadioSFX);
            _crossingArmDownSfx = InitializeAudio("crossingArmDown_sfx", type: AudioType.RadioSFX);

            _background1 = InitializeGraphic("background");
            // Field names and asset names are offset: _background2 loads "background1",
            // _background3 loads "background2", and so on up to _background5 with "background4".
            _background3 = InitializeGraphic("background2");
            _stationDoorBackground = InitializeGraphic("stationDoorBackground");
            _stationDoorRight = InitializeGraphic("stationDoorRight");
            _stationDoorLeft = InitializeGraphic("stationDoorleft");
            _background2 = InitializeGraphic("background1");
            _background4 = InitializeGraphic("background3");
            _background5 = InitializeGraphic("background4");
            _recordbtn = InitializeGraphic("recordbtn");
            _recordbtn.HighlightSprite = InitializeGraphic("recordbtnHighlight");
            _recordbtnPlay = InitializeGraphic("recordbtnGreen");
            _listenbar = InitializeGraphic("listenbar");

            // The three choice highlights share one art asset, and three matches the target plus
            // two distractors.
            _audioBtnList = new IGraphic[3];
            for (int i = 0; i < _audioBtnList.Length; i++)
            {
                _audioBtnList[i] = InitializeGraphic("listenbarHighlight");
            }

            _checkbtn = InitializeGraphic("checkmark");
            _checkbtn.HighlightSprite = InitializeGraphic("checkmarkHi");
            _checkbtn.GraySprite = InitializeGraphic("checkmarkDepressed");
            // These lists are reused for every word and cleared after each.
            TrainList = new List<IButtonSprite>();
            SyllableTrainText = new List<IText>();
        }
        #endregion helper methods
    }
}
