/*
 * Runs a touch-driven word activity as a state machine: each numbered state method is stepped
 * through StateManager.Interaction, and states hand off with GoToState. The dataset's target words
 * are first shown on large planks, then split into left and right broken planks (FirstWordPart,
 * SecondWordPart) that the learner drags together. Unless PruebaActivity is set, that joining
 * round runs twice, the second time without icons. Picture tiles are then dragged onto the
 * matching large planks, and EndofActivity submits the collected Scores. Press handlers record the
 * dragged piece, what it overlaps and _nothingSelected, and the SetIntoPlace and SetIconIntoPlace
 * states read these on drop to branch to the correct or incorrect state.
 */
namespace Imagine.Activities.PalabrasCompuestasIntroduccion
{
    using System.Collections.Generic;
    using QuaviTix;
    using QuaviTix.DynamicDataPOCOs;
    using Extensions;
    using Interface;
    using Interface.Attributes;
    using Interface.ContentManager;
    using Interface.Enum;
    using Interface.Framework;
    using Interface.Manager;
    using Interface.Media;
    using Interface.Primitives;
    using Interface.Sprites;
    using Interface.Static;

    [ActivityVisibility(ReleaseLevel.Test)]
    [ProductFeature(Product.Espanol)]
    public class PalabrasCompuestasIntroduccion : Activity
    {
        /// <summary>
        /// State ids used by the State attributes and by GoToState. Values 1 to 10 form the main
        /// flow. 100 and 101 are drop states, entered from the press-ended handlers of the broken
        /// planks and of the picture tiles.
        /// </summary>
        protected const int SplashScreen = 1;
        protected const int Intro = 2;
        protected const int KarateKidAnim1 = 3;
        protected const int Correct = 4;
        protected const int Incorrect = 5;
        protected const int KarateKidAnim2 = 6;
        protected const int PutPictures = 7;
        protected const int IconCorrect = 8;
        protected const int IconIncorrect = 9;
        protected const int EndofActivity = 10;
        protected const int SetIntoPlace = 100;
        protected const int SetIconIntoPlace = 101;
        /// <summary>
        /// Point size given to every plank text: the large-plank words and both halves of each
        /// broken plank.
        /// </summary>
        private const int FontSize = 26;
        /// <summary>
        /// Raised z-order for the piece being dragged, and for a newly joined large plank while it
        /// fades in and slides to its slot, so it draws above the other sprites. Pieces are set
        /// back to 0 or 1 afterwards.
        /// </summary>
        private const int DraggingZindex = 5;
        /// <summary>
        /// Instruction clips are loaded in the state that first plays them rather than up front.
        /// </summary>
        protected IAudio Instruct1;
        protected IAudio Instruct2;
        protected IAudio Instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _instruct10;
        private IAudio _instruct11;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        protected IGraphic Background;
        protected IGraphic Tray;
        /// <summary>
        /// Large plank under the dragged picture tile. IconRectOnPressMoved sets it, and
        /// SetIconIntoPlace compares it with _correctPlank on drop.
        /// </summary>
        private IGraphic _largePlankSelected;
        /// <summary>
        /// Sprite that holds the text matching the dragged tile's word. This is the large plank
        /// itself, or its HighlightSprite after the second miss has moved the text there.
        /// </summary>
        private IGraphic _correctPlank;
        /// <summary>
        /// Opposite-side half that the dragged piece currently overlaps. RectOnPressMoved sets it,
        /// and Correct clears it after a join.
        /// </summary>
        private BrokenPlank _plankTouched;
        /// <summary>
        /// Piece being dragged, either a broken-plank half or a picture tile. It is set when a
        /// press begins and read by every drop and result state.
        /// </summary>
        private BrokenPlank _plankClicked;
        /// <summary>
        /// These lists are built together in InitializeIntroScreen, so index i in LargePlanks,
        /// Icons, _largePlankTexts and _wordAudios refers to the same dataset word.
        /// </summary>
        protected List<IGraphic> LargePlanks;
        protected List<IGraphic> Icons;
        private List<IText> _largePlankTexts;
        private List<IAudio> _wordAudios;
        /// <summary>
        /// Two entries per word, added left half then right half, so word i has its left half at 2i
        /// and its right half at 2i+1.
        /// </summary>
        private List<BrokenPlank> _brokenPlanks;
        /// <summary>
        /// Protected read-only views of private state for derived classes.
        /// </summary>
        protected List<BrokenPlank> test_brokenPlanks { get { return _brokenPlanks; } }
        private List<BrokenPlank> _iconPlanks;
        protected List<BrokenPlank> test_iconPlanks { get { return _iconPlanks; } }
        protected List<IText> test_largePlankTexts { get { return _largePlankTexts; } }
        protected List<IGraphic> test_largePlanks { get { return LargePlanks; } }
        protected bool test_nothingSelected { get { return _nothingSelected; } }
        /// <summary>
        /// Three slots stacked on the left: index 0 is at the bottom (Y 255) and index 2 is at the
        /// top (Y 23). Its Length is the round size, since OpenSlotIndex reaching 3 ends a round.
        /// The kick steps use indexes 0 to 2, so the flow expects three words.
        /// </summary>
        protected Point[] EmptySlotLocations = new[]
        {
            new Point(7, 255),
            new Point(7, 139),
            new Point(7, 23)
        };
        /// <summary>
        /// One spot per left half. The array is shuffled in place before each layout, so placements
        /// differ between rounds.
        /// </summary>
        protected Point[] LeftBrokenPlankLocations = new[]
        {
            new Point(395, 38),
            new Point(454, 236),
            new Point(139, 417) 
        };
        /// <summary>
        /// One spot per right half, shuffled in place like the left spots.
        /// </summary>
        protected Point[] RightBrokenPlankLocations = new[]
        {
            new Point(628, 116),
            new Point(396, 362),
            new Point(624, 415)
        };
        /// <summary>
        /// Spots for the picture tiles, shuffled in place in SetUpIconPlanks.
        /// </summary>
        protected Point[] IconPlankLocations = new[]
        {
            new Point(576, 67),
            new Point(416, 148),
            new Point(558, 259) 
        };
        /// <summary>
        /// Text starts 80 px in from the plank's left edge. SetUpInitialPlank narrows the text by
        /// the same 80 px so it ends at the plank's right edge, beside the icon placed at (19, 15).
        /// </summary>
        protected Point TextLocation = new Point(80, 0);
        /// <summary>
        /// Target of the kick steps; the negative X moves a plank left past the origin.
        /// </summary>
        protected Point OffScreenLocation = new Point(-350, 255);
        
        /// <summary>
        /// Word index. During Intro it counts up through the words; later PlaceCorrectLargePlank
        /// sets it to the word just joined.
        /// </summary>
        protected int CurrentWord;
        /// <summary>
        /// In the broken-plank rounds this is the next slot to fill; in the picture phase it counts
        /// matched tiles. It is reset to 0 when each round starts.
        /// </summary>
        protected int OpenSlotIndex;
        /// <summary>
        /// Misses in the current broken-plank round, or misses on the current picture tile. It is
        /// reset at round start and after each correct tile.
        /// </summary>
        protected int NumTries;
        /// <summary>
        /// True while the dragged piece overlaps no valid target. The drop states read it to choose
        /// between snapping the piece back and judging the match.
        /// </summary>
        bool _nothingSelected;
        /// <summary>
        /// Index of the large plank whose text equals the dragged tile's word. SetIconIntoPlace
        /// finds it, and it is then used for scoring and for the flashing hint.
        /// </summary>
        protected int CorrectLargePlank;
        /// <summary>
        /// Set once the broken planks are laid out without icons. After that, Correct stops writing
        /// scores unless PruebaActivity is set, and a finished round leads to PutPictures instead
        /// of KarateKidAnim2.
        /// </summary>
        bool _secondTimeThrough;
        protected PalabrasCompuestasIntroduccionDatasetData DatasetData;
        /// <summary>
        /// When true, the icon-free repeat is skipped. Icons are stripped from the first layout,
        /// the splash wait is 5100 instead of 5300, and the first round leads straight to
        /// PutPictures.
        /// </summary>
        protected bool PruebaActivity;
        protected string PlankGraphicName="plank_left";
        protected string TrayGraphicName = "tray";
        /// <summary>
        /// Colour for the word being spoken and for the highlighted first word part.
        /// </summary>
        private static readonly Color TextHilight = new Color(246, 34, 89);
        protected IVideo SplashScreenVideo;
        protected IAnimation KarateKid;
       /// <summary>
       /// Keyed by the word's skill names: SkillNameParts is written in Correct and
       /// SkillNameMeaning in IconCorrect. The value is {1, 1} for a first-try success and {0, 1}
       /// otherwise. A repeated key overwrites the earlier entry. The dictionary is handed to
       /// SetPercentageScoresData in EndofActivity.
       /// </summary>
       protected Dictionary<string, short[]> Scores;
        protected IAnimation RewardAnimation;
        /// <summary>
        /// Filled in KarateKidAnim2: entry k is the index of the large plank sitting in slot k.
        /// </summary>
        private List<int> _plankIndexes;

        /// <summary>
        /// Loads the word data for DataSet. Every later per-word list is sized from
        /// DatasetData.WordData.Count.
        /// </summary>
        public PalabrasCompuestasIntroduccion(ActivityDependencies dependencies)
            : base(dependencies)
        {
            DatasetData = new PalabrasCompuestasIntroduccionDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            Scores = new Dictionary<string, short[]>();
        }

        /// <summary>
        /// Interaction 0 loads media. Interaction 1 lays out the hidden background and tray and
        /// builds the per-word lists. Interaction 2 plays the splash video, and interaction 3
        /// pauses it and moves to Intro.
        /// </summary>
        [State(SplashScreen)]
        public void SplashScreen_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input stays off through the splash, the intro and the first kick; it is next
                    // enabled at the end of KarateKidAnim1.
                    DisableUserInput(true);
                    SplashScreenVideo = InitializeVideo("splashScreen");
                    Background = InitializeGraphic("background");
                    Tray = InitializeGraphic(TrayGraphicName);
                    _correctSfx = InitializeAudio("correct", AudioType.Unknown, AudioRequirement.Mandatory, true);
                    _incorrectSfx = InitializeAudio("incorrect", AudioType.Unknown, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    // Placed at the origin but fully transparent, so Intro can fade them in over
                    // the paused video.
                    Background.Location = Point.Origin;
                    Background.Opacity = 0;
                    Tray.Location = Point.Origin;
                    Tray.Opacity = 0;
                    // Must run before Intro, because Intro's first step calls SetUpInitialPlank on
                    // these lists.
                    InitializeIntroScreen();
                    break;
                case 2:
                    SplashScreenVideo.Location = Point.Origin;
                    SplashScreenVideo.Play();
                    if (PruebaActivity)
                        StateManager.WaitFor(Delay(5100));
                    else
                        StateManager.WaitFor(Delay(5300));
                    break;
                case 3:
                    // The video is only paused here. Intro disposes it after the background and
                    // tray finish fading in, so the screen is not blank in between.
                    SplashScreenVideo.Pause();
                    StateManager.GoToState(Intro);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Cases 3 to 7 run once per word and loop back with GoToInteraction(3). Each pass fades
        /// the plank in, highlights its text while its audio plays, restores black, then pauses.
        /// </summary>
        [State(Intro)]
        public void Intro_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    KarateKid = InitializeAnimation("kick_anim");

                    // CurrentWord is still 0 here, so the first word is placed before the loop
                    // starts.
                    SetUpInitialPlank(CurrentWord);
                    Instruct1 = InitializeAudio("instruct1");
                    break;
                case 1:
                    Background.FadeIn();
                    StateManager.WaitFor(Tray.FadeIn());
                    break;
                case 2:
                    SplashScreenVideo.Dispose();
                    StateManager.WaitFor(AudioManager.Play(Instruct1));
                    break;
                case 3:
                    StateManager.WaitFor(LargePlanks[CurrentWord].FadeIn());
                    break;
                case 4:
                    _largePlankTexts[CurrentWord].SetColor(TextHilight);
                    StateManager.WaitFor(AudioManager.Play(_wordAudios[CurrentWord]));
                    break;
                case 5:
                    _largePlankTexts[CurrentWord].SetColor(Colors.Black);
                    break;
                case 6:
                    StateManager.WaitFor(Delay(500));
                    break;
                case 7:
                    // With three words, 0 becomes 1 and 1 becomes 2, each placing the next plank
                    // and looping back. Then 2 becomes 3, which exceeds Count - 1 = 2 and starts
                    // the kick. CurrentWord stays 3 until PlaceCorrectLargePlank sets it.
                    CurrentWord++;
                    if (CurrentWord > DatasetData.WordData.Count - 1)
                    {
                        StateManager.GoToState(KarateKidAnim1);
                    }
                    else
                    {
                        SetUpInitialPlank(CurrentWord);
                        StateManager.GoToInteraction(3);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Kicks the three intro planks off one by one, then lays out the broken planks and enables
        /// input for the first joining round.
        /// </summary>
        [State(KarateKidAnim1)]
        public void KarateKidAnim1_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Round counters are reset before the broken planks are built.
                    // InitializeBrokenPlanks needs the Icons list that InitializeIntroScreen
                    // filled.
                    OpenSlotIndex = 0;
                    NumTries = 0;
                    InitializeBrokenPlanks();
                    Instruct2 = InitializeAudio("instruct2");
                    break;
                case 1:
                    KarateKid.Location = Point.Origin;
                    break;
                case 2:
                    KarateKid.Play();
                    StateManager.WaitFor(Delay(1100));
                    break;
                case 3:
                    // Word 2 is in slot 0 (bottom), word 1 in slot 1 and word 0 in slot 2 (top).
                    // The first kick removes word 2 and drops the other two one slot. The second
                    // removes word 1 and drops word 0 to slot 0. The third removes word 0.
                    LargePlanks[2].MoveTo(OffScreenLocation, 100, EaseType.Linear);
                    LargePlanks[1].MoveTo(EmptySlotLocations[0], 100, EaseType.Linear);
                    LargePlanks[0].MoveTo(EmptySlotLocations[1], 100, EaseType.Linear);
                    StateManager.WaitFor(Delay(475));
                    break;
                case 4:
                    LargePlanks[1].MoveTo(OffScreenLocation, 100, EaseType.Linear);
                    LargePlanks[0].MoveTo(EmptySlotLocations[0], 100, EaseType.Linear);
                    StateManager.WaitFor(Delay(475));
                    break;
                case 5:
                    LargePlanks[0].MoveTo(OffScreenLocation, 100, EaseType.Linear);
                    StateManager.WaitFor(Delay(2000));
                    break;
                case 6:
                    KarateKid.Dispose();
                    // Planks are made transparent, not disposed, so Correct can fade them back in.
                    // In PruebaActivity mode the icons come off now, because that mode goes from
                    // this round straight to PutPictures. Otherwise they stay on and come off in
                    // KarateKidAnim2.
                    for (int i = 0; i < LargePlanks.Count; i++)
                    {
                        LargePlanks[i].Opacity = 0;
                        if (PruebaActivity)
                        {
                            LargePlanks[i].RemoveChild(Icons[i]);
                        }
                    }
                    SetUpBrokenPlanks();
                    StateManager.WaitFor(Delay(500));
                    break;
                case 7:
                    AudioManager.PlayInstruction(Instruct2);
                    break;
                case 8:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Entered from SetIntoPlace when the two overlapping halves share a FullWord. Replaces the
        /// halves with the whole large plank, scores the word, and slides the plank into the next
        /// open slot.
        /// </summary>
        [State(Correct)]
        public void Correct_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Both halves are disabled so they cannot be picked up again after the join.
                    _plankClicked.Disable();
                    _plankTouched.Disable();
                    break;
                case 1:
                    AudioManager.PlaySfx(_correctSfx, .5f);
                    StateManager.WaitFor(Delay(300));
                    break;
                case 2:
                    _plankTouched.FadeOut();
                    StateManager.WaitFor(_plankClicked.FadeOut());
                    // Runs in the same step as the fade. The large plank is still transparent, so
                    // moving it to the join position is not seen until the next step fades it in.
                    PlaceCorrectLargePlank();
                    break;

                case 3:
                    // The halves drop to z 0 and are hidden. The large plank is raised while it
                    // fades in and slides, then set back to 1 in interaction 7.
                    _plankClicked.Zindex(0);
                    _plankTouched.Zindex(0);
                    _plankClicked.MakeInvisible();
                    _plankTouched.MakeInvisible();
                    LargePlanks[CurrentWord].ZIndex = DraggingZindex;
                    StateManager.WaitFor(LargePlanks[CurrentWord].FadeIn());
                    break;
                case 4:
                    _largePlankTexts[CurrentWord].SetColor(TextHilight);
                    StateManager.WaitFor(AudioManager.Play(_wordAudios[CurrentWord]));
                    break;
                case 5:
                    _largePlankTexts[CurrentWord].SetColor(Colors.Black);
                    break;
                case 6:
                    // RectOnPressMoved only pairs opposite sides, so one of the two pieces is the
                    // left half. The score is {1, 1} when that left half has no recorded misses.
                    // Example: a left half once dropped on the wrong right half has NumTries 1, so
                    // its later join scores {0, 1}.
                    if(!_secondTimeThrough || PruebaActivity)
                    {
                        if ((_plankClicked.NumTries == 0 && _plankClicked.LeftSide)||(_plankTouched.NumTries==0 && _plankTouched.LeftSide))
                        {
                            Scores[DatasetData.WordData[CurrentWord].SkillNameParts] = new short[] { 1, 1};
                        }
                        else
                        {
                            Scores[DatasetData.WordData[CurrentWord].SkillNameParts] = new short[] {  0, 1 };
                        }
                    }
                    // For slots 0 and 1, input comes back at once and the slide is not awaited.
                    // For slot 2, the last one, the slide is awaited before interaction 7 can
                    // change state.
                    if (OpenSlotIndex != EmptySlotLocations.Length - 1)
                    {
                        EnableUserInput(15000);
                        LargePlanks[CurrentWord].MoveTo(EmptySlotLocations[OpenSlotIndex], 400, EaseType.Linear);
                    }
                    else
                    {
                        StateManager.WaitFor(
                            LargePlanks[CurrentWord].MoveTo(EmptySlotLocations[OpenSlotIndex],
                                400, EaseType.Linear));
                    }
                    break;
                case 7:
                    // Clears the selection for the next drag and advances the slot. Below 3, the
                    // state idles in the default case until the next drop.
                    LargePlanks[CurrentWord].ZIndex = 1;
                    _nothingSelected = true;
                    _plankTouched = null;
                    OpenSlotIndex += 1;
                    if (OpenSlotIndex == EmptySlotLocations.Length)
                    {
                        if (_secondTimeThrough || PruebaActivity)
                        {
                            StateManager.GoToState(PutPictures);
                        }
                        else
                        {
                            StateManager.GoToState(KarateKidAnim2);
                        }

                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Counts a miss on both halves, which later decides the left half's score, and on the
        /// round total. instruct3 plays only on the round's first miss.
        /// </summary>
        [State(Incorrect)]
        public void Incorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _plankClicked.NumTries += 1;
                    _plankTouched.NumTries += 1;
                    NumTries += 1;
                    DisableUserInput(true);
                    Instruct3 = InitializeAudio("instruct3");
                    break;
                case 1:
                    AudioManager.PlaySfx(_incorrectSfx, .5f);
                    // Only the dragged half moves back; the touched half stays where it is.
                    StateManager.WaitFor(_plankClicked.MoveBack(true, false));
                    break;
                case 2:
                    _plankClicked.Zindex(0);
                    _nothingSelected = true;
                    if (NumTries == 1)
                    {
                        AudioManager.Play(Instruct3);
                    }
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Second joining round. It shows the words with their first parts highlighted, kicks the
        /// planks away in slot order, and lays out the halves again without icons.
        /// </summary>
        [State(KarateKidAnim2)]
        public void KarateKidAnim2_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    NumTries = 0;
                    KarateKid = InitializeAnimation("kick_anim");
                    OpenSlotIndex = 0;
                    DisableUserInput(true);
                    _instruct4 = InitializeAudio("instruct4", AudioType.Unknown,
                        AudioRequirement.Mandatory, true);
                    _instruct5 = InitializeAudio("instruct5");
                    _instruct6 = InitializeAudio("instruct6");
                    _instruct7 = InitializeAudio("instruct7");
                    _plankIndexes = new List<int>();
                    break;
                case 1:
                    // HighlightWordParts runs when _instruct5 reaches a cue point, colouring the
                    // first word parts while it plays.
                    _instruct5.CuePointReached += Instruct6OnCuePointReached;
                    for (int i = 0; i < _largePlankTexts.Count; i++)
                    {
                        // Texts and icons move onto each plank's HighlightSprite for the highlight
                        // in interaction 2. Interaction 3 moves them back onto the plank before
                        // unhighlighting.
                        _largePlankTexts[i].ChangeParentTo(LargePlanks[i].HighlightSprite);
                        Icons[i].ChangeParentTo(LargePlanks[i].HighlightSprite);
                    }
                    StateManager.WaitFor(AudioManager.Play(_instruct4));
                    break;
                case 2:
                    foreach(IGraphic plank in LargePlanks)
                    plank.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct5));
                    break;
                case 3:
                    KarateKid.Location = Point.Origin;
                    for (int i = 0; i < _largePlankTexts.Count; i++)
                    {
                        // Black again, undoing the colours set by HighlightWordParts.
                        _largePlankTexts[i].ChangeParentTo((ISprite)LargePlanks[i], false);
                        _largePlankTexts[i].Unhighlight();
                        _largePlankTexts[i].SetColor(0, 0, 0, 255);
                        Icons[i].ChangeParentTo((ISprite)LargePlanks[i], false);
                        LargePlanks[i].Unhighlight();
                    }
                    StateManager.WaitFor(Delay(200));
                    break;
                case 4:
                    // Slots were filled in the order the words were joined, not in word order.
                    // This maps each slot to the plank in it by exact location. Example: if word 1
                    // was joined first, it sits in slot 0, giving _plankIndexes[0] = 1.
                    foreach(Point pointlocation in EmptySlotLocations)
                    {
                        for (int i = 0; i < LargePlanks.Count; i++)
                        {
                            if (LargePlanks[i].Location == pointlocation)
                            {
                                _plankIndexes.Add(i);
                                break;
                            }
                        }
                    }
                    KarateKid.Play();
                    StateManager.WaitFor(Delay(1200));
                    break;
                case 5:
                    // The same three kicks as in KarateKidAnim1, addressed through the slot map.
                    LargePlanks[_plankIndexes[0]].MoveTo(OffScreenLocation, 100, EaseType.Linear);
                    LargePlanks[_plankIndexes[1]].MoveTo(EmptySlotLocations[0], 100, EaseType.Linear);
                    LargePlanks[_plankIndexes[2]].MoveTo(EmptySlotLocations[1], 100, EaseType.Linear);
                    StateManager.WaitFor(Delay(475));
                    break;
                case 6:
                    LargePlanks[_plankIndexes[1]].MoveTo(OffScreenLocation, 100, EaseType.Linear);
                    LargePlanks[_plankIndexes[2]].MoveTo(EmptySlotLocations[0], 100, EaseType.Linear);
                    StateManager.WaitFor(Delay(475));
                    break;
                case 7:
                    LargePlanks[_plankIndexes[2]].MoveTo(OffScreenLocation, 100, EaseType.Linear);
                    StateManager.WaitFor(Delay(2000));
                    // The halves are repositioned and stripped of icons while still hidden;
                    // interaction 8 shows them.
                    SetUpPlanksWithNoIcons();
                    break;
                case 8:
                    KarateKid.Dispose();
                    for (int i = 0; i < LargePlanks.Count; i++)
                    {
                        LargePlanks[i].Opacity = 0;
                        // Icons leave the large planks so the picture phase can attach each one to
                        // the plank it is matched to.
                        LargePlanks[i].RemoveChild(Icons[i]);
                    }
                    ShowPlanksWithNoIcons();
                    StateManager.WaitFor(Delay(500));
                    break;
                case 9:
                    // Waits for _instruct6. The next step enables input and plays _instruct7,
                    // during which AudioManager_AudioStarted highlights the visible halves.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));;
                    break;
                case 10:
                    EnableUserInput(15000);
                    AudioManager.PlayInstruction(_instruct7);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Disposes the broken planks, builds one picture tile per word, shows the tiles at
        /// shuffled spots and enables input.
        /// </summary>
        [State(PutPictures)]
        public void AddIcons_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    OpenSlotIndex = 0;
                    NumTries = 0;
                    foreach (BrokenPlank brokenPlank in _brokenPlanks)
                    {
                        brokenPlank.Dispose();
                    }
                    InitializeIconPlanks();
                    _instruct8 = InitializeAudio("instruct8", AudioType.Unknown, AudioRequirement.Mandatory, true);
                    _instruct9 = InitializeAudio("instruct9");
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct8));
                    break;
                case 2:
                    SetUpIconPlanks();
                    StateManager.WaitFor(Delay(300));
                    break;
                case 3:
                    AudioManager.PlayInstruction(_instruct9);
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
        /// Entered from SetIconIntoPlace when the tile was dropped on the plank holding its word.
        /// Scores the meaning skill, attaches the icon to the plank, and ends the activity after
        /// the third match.
        /// </summary>
        [State(IconCorrect)]
        public void IconCorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Undoes the second-miss hint: stops the flashing and moves the text back from
                    // the HighlightSprite to the plank.
                    _correctPlank.StopFlashing();
                    _largePlankTexts[CorrectLargePlank].ChangeParentTo((ISprite)LargePlanks[CorrectLargePlank], false);
                    // Counts matched tiles; reaching EmptySlotLocations.Length (3) goes to
                    // EndofActivity, otherwise NumTries resets for the next tile.
                    OpenSlotIndex += 1;
                    DisableUserInput(true);
                    _plankClicked.Disable();
                    break;
                case 1:
                    // NumTries counts misses on this tile since the last match, so {1, 1} means
                    // the tile was placed on the first try.
                    if (NumTries == 0)
                    {
                        Scores[DatasetData.WordData[CorrectLargePlank].SkillNameMeaning] = new short[] { 1, 1 };
                    }
                    else
                    {
                        Scores[DatasetData.WordData[CorrectLargePlank].SkillNameMeaning] = new short[] { 0, 1 };
                    }
                    AudioManager.PlaySfx(_correctSfx, .5f);
                    // The icon sits at (19, 15), the same offset SetUpInitialPlank used.
                    _plankClicked.Icon.ChangeParentTo(_correctPlank);
                    _plankClicked.Icon.Location = new Point(19, 15);
                    break;
                case 2:
                    _plankClicked.MakeInvisible();
                    // Undoes the graying from the first miss. It applies to tiles whose clickable
                    // rectangle is still visible and skips the tile just placed.
                    if (NumTries >= 1)
                    {
                        foreach (BrokenPlank iconPlank in _iconPlanks)
                        {
                            if (!iconPlank.Equals(_plankClicked) && iconPlank.ClickableRectangle.Visible)
                                iconPlank.Ungray();
                        }
                    }
                    _nothingSelected = true;
                    if (OpenSlotIndex == EmptySlotLocations.Length)
                    {
                        StateManager.GoToState(EndofActivity);
                    }
                    else
                    {
                        NumTries = 0;
                        EnableUserInput(15000);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// One miss grays the other visible tiles. Two misses move the correct plank's text to its
        /// HighlightSprite and flash that plank. Later misses just re-enable input.
        /// </summary>
        [State(IconIncorrect)]
        public void IconIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    NumTries += 1;
                    break;
                case 1:
                    AudioManager.PlaySfx(_incorrectSfx, .5f);
                    StateManager.WaitFor(_plankClicked.MoveBack(false, true));
                    break;
                case 2:
                    _nothingSelected = true;
                    if (NumTries == 1)
                    {
                        foreach (BrokenPlank iconPlank in _iconPlanks)
                        {
                            if (!iconPlank.Equals(_plankClicked) && iconPlank.ClickableRectangle.Visible)
                                iconPlank.Gray();
                        }
                    }
                    else if (NumTries == 2)
                    {
                        _largePlankTexts[CorrectLargePlank].ChangeParentTo(LargePlanks[CorrectLargePlank].HighlightSprite);
                        _correctPlank.StartFlashing();
                    }
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Submits Scores, plays instruct10 and the reward animation, then shows the navigation bar
        /// and plays letsgo. The start and stop of letsgo toggle the LetsGo button's flashing.
        /// </summary>
        [State(EndofActivity)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    RewardAnimation = InitializeAnimation("reward");
                    DisableUserInput(true);
                    _instruct10 = InitializeAudio("instruct10", AudioType.Unknown, AudioRequirement.Mandatory, true);
                    _instruct11 = InitializeAudio("letsgo", AudioType.Unknown, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    SetPercentageScoresData(Scores);
                    StateManager.WaitFor(AudioManager.Play(_instruct10));
                    break;
                case 2:
                    RewardAnimation.Location = Point.Origin;
                    StateManager.WaitFor(RewardAnimation.Play());
                    break;
                case 3:
                    StateManager.WaitFor(RewardAnimation.FadeOut(300));
                    break;
                case 4:
                    RewardAnimation.Dispose();
                    EnableUserInput(15000);
                    NavBar.EnableButton(NavBarButton.LetsGo,false);
                    NavBar.LegacyShow(false);
                    AudioManager.PlayInstruction(_instruct11);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Drop step for a broken-plank half. With no opposite half overlapped, the piece moves
        /// back and input returns. A half from a different word goes to Incorrect. A half from the
        /// same word slides against the touched one before Correct.
        /// </summary>
        [State(SetIntoPlace)]
        public void SetIntoPlace_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Disable();
                    if (_nothingSelected)
                    {

                        StateManager.WaitFor(_plankClicked.MoveBack(false, false));
                    }
                    else
                    {

                        // Halves match by FullWord, the TargetWord both halves of a word carry,
                        // not by their displayed text.
                        if (_plankClicked.FullWord != _plankTouched.FullWord)
                        {
                            StateManager.GoToState(Incorrect);
                        }
                        else
                        {
                            if (_plankClicked.LeftSide)
                            {
                                // When a left half is dragged, its right edge ends 42 px into the
                                // right half. Example: a right half at (628, 116) gives X = 628 -
                                // leftWidth + 42 and Y = 122. When a right half is dragged, it
                                // starts 22 px before the touched left half's right edge, 6 px
                                // lower.
                                StateManager.WaitFor(_plankClicked.MoveTo(new Point(_plankTouched.GetLocation().X - _plankClicked.BackgroundGraphic.Width + 42,
                                    _plankTouched.GetLocation().Y + 6), 200));
                            }
                            else
                            {
                                StateManager.WaitFor(_plankClicked.MoveTo(new Point(_plankTouched.GetLocation().X + _plankTouched.BackgroundGraphic.Width - 22,
                                    _plankTouched.GetLocation().Y + 6), 200));
                            }
                        }
                    }
                    break;
                case 1:
                    // Branches on the same _nothingSelected as interaction 0: a snap-back
                    // re-enables input here, and a join moves on to Correct.
                    if (_nothingSelected)
                    {
                        _plankClicked.Zindex(0);
                        UserInput.Enable();
                    }
                    else
                    {
                        StateManager.GoToState(Correct);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Drop step for a picture tile. It finds the plank holding the tile's word and snaps the
        /// tile onto the selected plank only if it is that plank. It then branches to IconCorrect
        /// or IconIncorrect; for a wrong drop, IconIncorrect moves the tile back.
        /// </summary>
        [State(SetIconIntoPlace)]
        public void SetIconIntoPlace_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Disable();
                    if (_nothingSelected)
                    {
                        StateManager.WaitFor(_plankClicked.MoveBack(false,false));
                    }
                    else
                    {
                        // _correctPlank is the text's current parent: the plank, or its
                        // HighlightSprite after the second miss.
                        for (int i = 0; i < _largePlankTexts.Count; i++)
                        {
                            if (_largePlankTexts[i].GetText() == _plankClicked.FullWord)
                            {
                                _correctPlank = (IGraphic)_largePlankTexts[i].ParentSprite;
                                CorrectLargePlank = i;
                                break;
                            }
                        }
                        // After the second miss the text hangs on the HighlightSprite, so the
                        // parent is swapped back to the plank for the comparison with
                        // _largePlankSelected.
                        if (NumTries > 1 && _correctPlank == _largePlankSelected.HighlightSprite)
                            _correctPlank = _largePlankSelected;
                        if (_correctPlank == _largePlankSelected)
                            StateManager.WaitFor(_plankClicked.MoveTo(new Point(_largePlankSelected.Location.X + 19, _largePlankSelected.Location.Y + 15), 200));
                    }
                    break;
                case 1:
                    _plankClicked.Zindex(1);
                    if (_nothingSelected)
                        UserInput.Enable();
                    else StateManager.GoToState(_correctPlank == _largePlankSelected ? IconCorrect : IconIncorrect);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Fires on _instruct5's cue point, as subscribed in KarateKidAnim2.
        /// </summary>
        private void Instruct6OnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            HighlightWordParts();
        }

        void IconRectOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            StateManager.GoToState(SetIconIntoPlace);

        }

        /// <summary>
        /// The first large plank that the tile's clickable rectangle overlaps becomes the target.
        /// With no overlap, the drop will snap the tile back.
        /// </summary>
        void IconRectOnPressMoved(object sender, PressEventArgs pressEventArgs)
        {

            foreach (IGraphic plank in LargePlanks)
            {
                if (_plankClicked.ClickableRectangle.IsCollidingWith(plank))
                {
                    _largePlankSelected = plank;
                    _nothingSelected = false;
                    return;
                }
            }
            _nothingSelected = true;
        }

        /// <summary>
        /// Finds which tile raised the press, raises it for dragging and records it as
        /// _plankClicked.
        /// </summary>
        void IconRectOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {

            foreach (BrokenPlank plank in _iconPlanks)
            {
                if (plank.ClickableRectangle == sender as IRectangleSprite)
                {
                    plank.Zindex(DraggingZindex);
                    _plankClicked = plank;
                    break;
                }
            }
        }

        void RectOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {

            StateManager.GoToState(SetIntoPlace);
        }

        /// <summary>
        /// A valid target is another half, on the opposite side, still visible, and overlapped by
        /// the dragged half's CollidableRectangle. The first such half in list order wins.
        /// </summary>
        void RectOnPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            foreach (BrokenPlank plank in _brokenPlanks)
                if (!_plankClicked.Equals(plank) && plank.LeftSide != _plankClicked.LeftSide && plank.ClickableRectangle.Visible &&
                    _plankClicked.CollidableRectangle.IsCollidingWith(plank.ClickableRectangle))
                {
                    _plankTouched = plank;
                    _nothingSelected = false;
                    return;
                }
            _nothingSelected = true;
        }

        /// <summary>
        /// Reset first, so a press released without moving counts as no target and snaps back.
        /// </summary>
        void RectOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {

            _nothingSelected = true;

            foreach (BrokenPlank plank in _brokenPlanks)
            {
                if (plank.ClickableRectangle == sender as IRectangleSprite)
                {
                    plank.Zindex(DraggingZindex);
                    _plankClicked = plank;
                    break;
                }
            }
        }

        /// <summary>
        /// Highlights the draggable pieces still shown (opacity 1): halves while instruct2b or
        /// instruct7 plays, tiles while instruct9 plays. AudioManager_AudioStopped reverses it.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            string audioName = e.Audio.AudioName;

            if (audioName == "letsgo")
            {
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
            else if (audioName == "instruct2b" || audioName == "instruct7")
            {
                foreach (BrokenPlank plank in _brokenPlanks)
                {
                    if (plank.ClickableRectangle.Opacity == 1)
                    {
                        plank.Highlight();
                    }
                }
            }
            else if (audioName == "instruct9")
            {
                foreach (BrokenPlank plank in _iconPlanks)
                {
                    if (plank.ClickableRectangle.Opacity == 1)
                    {
                        plank.Highlight();
                    }
                }
            }
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            string audioName = e.Audio.AudioName;

            if (audioName == "letsgo")
            {
                NavBar.StopFlashing(NavBarButton.LetsGo);
            }
            else if (audioName == "instruct2b" || audioName == "instruct7")
            {
                foreach (BrokenPlank plank in _brokenPlanks)
                {
                    if (plank.ClickableRectangle.Opacity == 1)
                    {
                        plank.Unhighlight();
                    }
                }
            }
            else if (audioName == "instruct9")
            {
                foreach (BrokenPlank plank in _iconPlanks)
                {
                    if (plank.ClickableRectangle.Opacity == 1)
                    {
                        plank.Unhighlight();
                    }
                }
            }
        }

        /// <summary>
        /// Every text gets the base colour (129, 57, 235). A text matching a TargetWord also gets
        /// its first FirstWordPart.Length characters in TextHilight. Example: a first part of 4
        /// characters highlights characters 0 to 3.
        /// </summary>
        private void HighlightWordParts()
        {
            foreach (IText text in _largePlankTexts)
            {
                text.SetColor(129, 57, 235, 255);
                foreach (var wordData in DatasetData.WordData)
                {
                    if (text.GetText() == wordData.TargetWord)
                    {
                        text.SetHighlightColor(TextHilight);
                        text.HighlightSubstring(0, wordData.FirstWordPart.Length);
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Shuffles the shared location array in place and gives tile i spot i.
        /// </summary>
        private void SetUpIconPlanks()
        {
            IconPlankLocations.Shuffle(RandomFactory);

            for (int i = 0; i < _iconPlanks.Count; i++)
            {
                _iconPlanks[i].SetLocation(IconPlankLocations[i]);
                _iconPlanks[i].Enable();
                _iconPlanks[i].MakeVisible();
                _iconPlanks[i].FadeIn(300);
            }
        }

        /// <summary>
        /// One tile per word, with no plank graphic or text and side false. The word's TargetWord
        /// is its FullWord, so SetIconIntoPlace can match it to a large plank's text. The 80×80
        /// rectangle takes the press events; the second rectangle is 80×50, set 15 px down.
        /// </summary>
        private void InitializeIconPlanks()
        {
            _iconPlanks = new List<BrokenPlank>();
            for (var i = 0; i < DatasetData.WordData.Count; i++)
            {
               
                Icons[i].Resize(80, 80);
                 IRectangleSprite rect = InitializeRectangleSprite(new Rect(0, 0, 80, 80));
                
                rect.PressBegan += IconRectOnPressBegan;
                rect.PressEnded += IconRectOnPressEnded;
                rect.PressMoved += IconRectOnPressMoved;
                IRectangleSprite clickableRect = InitializeRectangleSprite(new Rect(0, 15, 80, 50));
                var blankPlankIcon = new BrokenPlank(null, rect, clickableRect, DatasetData.WordData[i].TargetWord, false,
                    null, Icons[i]);
                _iconPlanks.Add(blankPlankIcon);
            }
        }

        /// <summary>
        /// Finds the word whose large-plank text equals the joined FullWord and puts its plank
        /// where the left half is, whichever of the two pieces that was.
        /// </summary>
        private void PlaceCorrectLargePlank()
        {
            for (int i = 0; i < _largePlankTexts.Count; i++)
            {
                if (_plankClicked.FullWord == _largePlankTexts[i].GetText())
                {
                    LargePlanks[i].Location = _plankClicked.LeftSide ? _plankClicked.GetLocation() : _plankTouched.GetLocation();
                    CurrentWord = i;
                    break;
                } 
            }
        }

        /// <summary>
        /// Left and right halves each take the next spot from their own shuffled array. Because the
        /// entries alternate left and right, each counter reaches the word count, so more than
        /// three words would run past the three spots.
        /// </summary>
        protected void SetUpBrokenPlanks()
        {
            int rightPlankIndex = 0;
            int leftPlankIndex = 0;

            RightBrokenPlankLocations.Shuffle(RandomFactory);
            LeftBrokenPlankLocations.Shuffle(RandomFactory);

            for (int i = 0; i < _brokenPlanks.Count; i++)
            {
                _brokenPlanks[i].Enable();
                if (!_brokenPlanks[i].LeftSide)
                {
                    _brokenPlanks[i].SetLocation(RightBrokenPlankLocations[rightPlankIndex]);
                    rightPlankIndex++;
                }
                else
                {
                    _brokenPlanks[i].SetLocation(LeftBrokenPlankLocations[leftPlankIndex]);
                    leftPlankIndex++;
                }
                // PruebaActivity strips the icons from the first layout and marks it as the
                // icon-free pass.
                if (PruebaActivity)
                {
                    _secondTimeThrough = true;
                    _brokenPlanks[i].RemoveIcons();
                }
                _brokenPlanks[i].MakeVisible();
                _brokenPlanks[i].FadeIn();


            }


        }

        /// <summary>
        /// Same placement as SetUpBrokenPlanks but without showing the halves, so they move while
        /// the kick animation plays. ShowPlanksWithNoIcons reveals them.
        /// </summary>
        private void SetUpPlanksWithNoIcons()
        {
            int rightPlankIndex = 0;
            int leftPlankIndex = 0;
            RightBrokenPlankLocations.Shuffle(RandomFactory);
            LeftBrokenPlankLocations.Shuffle(RandomFactory);
            for (int i = 0; i < _brokenPlanks.Count; i++)
            {
                _brokenPlanks[i].Enable();
                if (!_brokenPlanks[i].LeftSide)
                {
                    _brokenPlanks[i].SetLocation(RightBrokenPlankLocations[rightPlankIndex]);
                    rightPlankIndex++;
                }
                else
                {
                    _brokenPlanks[i].SetLocation(LeftBrokenPlankLocations[leftPlankIndex]);
                    leftPlankIndex++;
                }
                _secondTimeThrough = true;
                _brokenPlanks[i].RemoveIcons();

            }
        }

        private void ShowPlanksWithNoIcons()
        {
            for (int i = 0; i < _brokenPlanks.Count; i++)
            {
                _brokenPlanks[i].MakeVisible();
                _brokenPlanks[i].FadeIn();
            }
        }

        /// <summary>
        /// For each word, builds a left half with FirstWordPart, a 210×100 press rectangle, a
        /// 100×100 second rectangle and its own 80×80 copy of the word's icon. It then builds a
        /// right half with SecondWordPart, 115×98 rectangles and no icon. Both halves carry
        /// TargetWord, which SetIntoPlace compares.
        /// </summary>
        protected void InitializeBrokenPlanks()
        {
            _clickableRectanglesForPlanks = new List<IRectangleSprite>();
            _brokenPlanks = new List<BrokenPlank>();
            for (int i = 0; i < DatasetData.WordData.Count; i++)
            {
                IGraphic leftPlank = InitializeGraphic(PlankGraphicName);

                IText leftPlankText = InitializeText(DatasetData.WordData[i].FirstWordPart);
                leftPlankText.FontSize = FontSize;
                IRectangleSprite plankRectangle = InitializeRectangleSprite(new Rect(0, 0, 210, 100));
                plankRectangle.PressBegan += RectOnPressBegan;
                plankRectangle.PressMoved += RectOnPressMoved;
                plankRectangle.PressEnded += RectOnPressEnded;
                
                IRectangleSprite clickableRect = InitializeRectangleSprite(new Rect(0, 0, 100, 100));

                // A new graphic loaded by the icon's MediaName, so the large plank keeps its own
                // icon.
                IGraphic plankIcon = InitializeGraphic(Icons[i].MediaName);
                plankIcon.Resize(80,80);
                var blankPlankIcon = new BrokenPlank(leftPlank, plankRectangle, clickableRect, DatasetData.WordData[i].TargetWord, true,
                    leftPlankText, plankIcon);
                _clickableRectanglesForPlanks.Add(plankRectangle);
                _brokenPlanks.Add(blankPlankIcon);

                IGraphic rightPlank = InitializeGraphic("plank_right");
                IRectangleSprite rightPlankRectangle = InitializeRectangleSprite(new Rect(0, 0, 115, 98));
                rightPlankRectangle.PressBegan += RectOnPressBegan;
                rightPlankRectangle.PressMoved += RectOnPressMoved;
                rightPlankRectangle.PressEnded += RectOnPressEnded;

                IRectangleSprite rightClickableRect = InitializeRectangleSprite(new Rect(0, 0, 115, 98));
                IText rightPlankText = InitializeText(DatasetData.WordData[i].SecondWordPart);
                rightPlankText.FontSize = FontSize;
                var secondBlankPlank = new BrokenPlank(rightPlank, rightPlankRectangle, rightClickableRect, DatasetData.WordData[i].TargetWord, false, 
                    rightPlankText, null);
                _clickableRectanglesForPlanks.Add(rightPlankRectangle);
                _brokenPlanks.Add(secondBlankPlank);
            }
        }

        /// <summary>
        /// Word i goes to slot Length - i - 1, so with three slots word 0 is at the top (slot 2)
        /// and word 2 at the bottom (slot 0). The text fills the plank height, centred. The plank
        /// starts transparent for the fade in.
        /// </summary>
        protected void SetUpInitialPlank(int i)
        {
            LargePlanks[i].Location = EmptySlotLocations[EmptySlotLocations.Length - i - 1];
            _largePlankTexts[i].ChangeParentTo((ISprite)LargePlanks[i], false);
            _largePlankTexts[i].Location = TextLocation;
            _largePlankTexts[i].Width = LargePlanks[i].Width - 80;
            _largePlankTexts[i].TextAlignment = TextAlignment.Center;
            _largePlankTexts[i].Height = LargePlanks[i].Height;
            _largePlankTexts[i].VerticalContentAlignment = VerticalContentAlignment.Middle;
            Icons[i].ChangeParentTo((ISprite)LargePlanks[i], false);
            Icons[i].Location = new Point(19, 15);
            Icons[i].Resize(80, 80);
            LargePlanks[i].Opacity = 0;

        }

        private List<IRectangleSprite> _clickableRectanglesForPlanks;

        /// <summary>
        /// Builds the four per-word lists in step. Media names count from 1, so word 0 uses
        /// targetAudio1 and targetIcon1. Each plank gets plank_hi as its HighlightSprite and
        /// z-order 1.
        /// </summary>
        private void InitializeIntroScreen()
        {
            LargePlanks = new List<IGraphic>();
            _largePlankTexts = new List<IText>();
            _wordAudios = new List<IAudio>();
            Icons = new List<IGraphic>();

            for (int i = 0; i < DatasetData.WordData.Count; i++)
            {
                IGraphic largePlank = InitializeGraphic("plank");
                largePlank.HighlightSprite = InitializeGraphic("plank_hi");
                largePlank.ZIndex = 1;

                IText text = InitializeText(DatasetData.WordData[i].TargetWord);
                text.FontSize = FontSize;

                IAudio wordAudio = InitializeAudio("targetAudio" + (i +1), AudioType.Narration, AudioRequirement.Mandatory, true);
                IGraphic icon = InitializeGraphic("targetIcon" + (i + 1));

                _largePlankTexts.Add(text);
                LargePlanks.Add(largePlank);
                _wordAudios.Add(wordAudio);
                Icons.Add(icon);
            }

        }

    }
}
