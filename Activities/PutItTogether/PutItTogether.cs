/*
 * Runs a narrated lesson as a chain of states, each a method tagged with a State id whose switch
 * on StateManager.Interaction runs one step at a time. Case 0 of each state loads its media, and
 * later cases place, slide, fade and voice it; StateManager.WaitFor holds a step until every item
 * handed to it has finished. Data set 1 runs Intro, ScrambledPuzzle, TeachStrategy and then, after
 * a tap on the lion piece, ImportantPiecesNouns. Any other data set runs Intro, then
 * StrategyReminder, then a verb or adjective definition state after a tap on its flashing piece.
 * The piece lists, _pieceCounter, the gray overlay and the example sentence are built by earlier
 * states and read by later ones, so the states depend on the order they run in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using QuaviTix.Effects;
using QuaviTix.Logging;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.T1Data;

namespace Imagine.Activities.PutItTogether
{
    [ActivityVisibility(ReleaseLevel.QA)]
    [ProductFeature(Product.L1Tutor)]
    public class PutItTogether : Activity
    {
        /// <summary>
        /// Number of dino pieces; the loops in ScrambledPuzzle and StrategyReminder load media
        /// named dino1 up to dino5 from it.
        /// </summary>
        private const int NumOfDinos = 5;
        /// <summary>
        /// Values given to ZIndex, rising from the icon cover at 0 to the stone box at 7; TopZIndex
        /// (100) is set above all of them.
        /// </summary>
        private enum Layers
        {
            Lion = -1,
            IconCover = 0,
            Background = 1,
            Foreground = 2,
            Title = 3,
            PuzzleBackground = 4,
            DinoPuzzle = 5,
            WordPuzzle = 6,
            StoneBox = 7
        }
        /// <summary>
        /// Ids that tie each State attribute to its method and are the targets of
        /// StateManager.GoToState; two states must not share an id.
        /// </summary>
        protected const int Intro = 1;
        protected const int ScrambledPuzzle = 2;
        protected const int TeachStrategy = 3;
        protected const int StrategyReminder = 4;
        protected const int ImportantPiecesNouns = 5;
        protected const int ImportantPiecesVerbs = 6;
        protected const int ImportantPiecesAdjectives = 7;
        /// <summary>
        /// Scene width and height in Location units; they size the gray overlay and also serve as
        /// off-screen offsets, so a sprite at x -800 or 800 sits one full width away from the
        /// centre at (0, 0).
        /// </summary>
        private const int MaxPieceX = 800;
        private const int MaxPieceY = 600;
        /// <summary>
        /// QuickSlideDuration is a quarter of SlideDuration (375 against 1500), and
        /// QuickFadeDuration is half of FadeDuration (500 against 1000).
        /// </summary>
        private const int SlideDuration = 1500;
        private const int QuickSlideDuration = 375;
        private const int FadeDuration = 1000;
        private const int QuickFadeDuration = 500;
        private const int TopZIndex = 100;
        /// <summary>
        /// Target opacity for the overlay from InitGrayFade, leaving a quarter of the scene showing
        /// through it.
        /// </summary>
        private const float GrayBackgroundOpacity = 0.75f;
        /// <summary>
        /// Media names of the five word pieces; InitWordPuzzle loads them in this order, and the
        /// Lion, Brown and Running lookups match on these exact strings.
        /// </summary>
        private const string PuzzleThe = "puzzle_the";
        private const string PuzzleBrown = "puzzle_brown";
        private const string PuzzleLion = "puzzle_lion";
        private const string PuzzleIs = "puzzle_is";
        private const string PuzzleRunning = "puzzle_running";
        /// <summary>
        /// Media handles stay null until case 0 of the state that needs them assigns them, so a
        /// step may only use handles that the states already run on its path have loaded.
        /// </summary>
        private IText _definition;
        private IAudio _slideSfx;
        private IAudio _titleSfx;
        private IAudio _dropSfx;
        private IAudio _rearrangeSfx;
        private IAudio _partOfSpeech;
        private IAudio _sampleSentenceWord;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _instruct10;
        private IAudio _instruct11;
        private IAudio _instruct12;
        private IAudio _instruct19;
        private IAudio _instruct20;
        private IAudio _instruct21;
        private IAudio _verbDef;

        /// <summary>
        /// Each sequence groups several clips that play as one instruction, while
        /// AudioManager_AudioStarted still sees the name of every clip inside it as it starts.
        /// </summary>
        private AudioSequence _nounDef;
        private AudioSequence _adjDef;
        private IGraphic _adjBig;
        private IGraphic _stoneBox;
        private IGraphic _nounPeople;
        private IGraphic _nounPlaces;
        private IGraphic _nounThings;
        private IGraphic _adjSmall;
        private IGraphic _background;
        private IGraphic _foreground;
        private IGraphic _iconCover;
        private IGraphic _title1;
        private IGraphic _title2;
        private IGraphic _adjBrown;
        /// <summary>
        /// The overlay and the example sentence are made either in ScrambledPuzzle and
        /// TeachStrategy or in the StrategyReminder fallback, and later states use whichever copy
        /// exists.
        /// </summary>
        private IRectangleSprite _grayFade;
        private IAnimation _exampleSentence;

        /// <summary>
        /// Index of the next dino that the one-at-a-time loops slide to the centre; it starts at
        /// the field default of 0.
        /// </summary>
        private int _pieceCounter;

        /// <summary>
        /// Loaded once in the constructor for the current DataSet; only its Definition text is
        /// read, by the three definition states.
        /// </summary>
        private readonly QuaviTix.DynamicDataPOCOs.PutItTogetherDatasetData _data;

        /// <summary>
        /// Both lists keep their pieces across states; the piece at each index is matched to the
        /// start point at the same index in its location array.
        /// </summary>
        private readonly List<IGraphic> _dinoPuzzlePieces = new List<IGraphic>();
        private readonly List<IGraphic> _wordPuzzlePieces = new List<IGraphic>();

        /// <summary>
        /// Start points for the five dino pieces, one per piece by index, so the array length must
        /// stay equal to NumOfDinos or the slide loops go past its end.
        /// </summary>
        private readonly Point[] _dinoPuzzleRandomLocations =
        {
            new Point(500, -250),
            new Point(-50, -250),
            new Point(-550, 0),
            new Point(-150, 250),
            new Point(400, 300)
        };

        /// <summary>
        /// Start points for the five word pieces by index, in the order InitWordPuzzle adds them;
        /// the length must match that count.
        /// </summary>
        private readonly Point[] _wordPuzzleRandomLocations =
        {
            new Point(500, -150),
            new Point(350, 250),
            new Point(-300, -150),
            new Point(-400, 250),
            new Point(-250, 50)
        };

        /// <summary>
        /// RGBA colours: a green used for highlighted definition words and a pale yellow tint for
        /// the flashing word piece.
        /// </summary>
        private readonly Color _textHighlightColor = new Color(62, 158, 52, 255);
        private readonly Color _innerGlowColor = new Color(255, 255, 160, 255);

        /// <summary>
        /// The data lookup needs DataSet, which is already known when the base constructor has run.
        /// </summary>
        public PutItTogether(ActivityDependencies dependencies) : base(dependencies)
        {
            _data = new PutItTogetherDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

        /// <summary>
        /// Single throws unless exactly one piece has this media name, so calling it before
        /// InitWordPuzzle, or after adding a piece twice, fails.
        /// </summary>
        private IGraphic Lion { get { return _wordPuzzlePieces.Single(piece => piece.MediaName == PuzzleLion); } }
        /// <summary>
        /// Same single-match lookup as Lion, for the verb piece and for the adjective piece.
        /// </summary>
        private IGraphic Running { get { return _wordPuzzlePieces.Single(piece => piece.MediaName == PuzzleRunning); } }
        private IGraphic Brown { get { return _wordPuzzlePieces.Single(piece => piece.MediaName == PuzzleBrown); } }

        /// <summary>
        /// These return the live lists, not copies, so a subclass sees every Add, Dispose and Clear
        /// made by the states.
        /// </summary>
        protected List<IGraphic> TestDinoPuzzlePieces
        {
            get { return _dinoPuzzlePieces; }
        }

        protected List<IGraphic> TestWordPuzzlePieces
        {
            get { return _wordPuzzlePieces; }
        }

        #region Intro

        [State(Intro)]
        public void Intro_State()
        {
            switch (StateManager.Interaction)
            {
                // Case 0 only loads media; nothing is placed or shown until case 1, and the same
                // split is kept by every state below.
                case 0:
                    #region Initialize

                    _background = InitializeGraphic("background");
                    _foreground = InitializeGraphic("foreground");
                    _iconCover = InitializeGraphic("icon_cover");

                    _title1 = InitializeGraphic("title1");
                    _title2 = InitializeGraphic("title2");

                    _instruct1 = InitializeAudio("instruct1", AudioType.VoiceOverFemale);

                    _slideSfx = InitializeAudio("slide_sfx", AudioType.SoundEffect);
                    _titleSfx = InitializeAudio("title_sfx", AudioType.SoundEffect);
                    #endregion
                    break;
                #region Play Audio
                case 1:
                    // The background layers are set at the centre with no animation, so they are
                    // in place before the titles slide over them.
                    _background.Location = new Point(0, 0);
                    _background.ZIndex = (int) Layers.Background;
                    _foreground.Location = new Point(0, 0);
                    _foreground.ZIndex = (int) Layers.Foreground;
                    _iconCover.Location = new Point(0, 0);
                    _iconCover.ZIndex = (int) Layers.IconCover;

                    // Title halves sit above the background (Title layer 3) and start at y -600
                    // and y 600, one full scene height above and below the centre.
                    _title1.Location = new Point(0, -600);
                    _title1.ZIndex = (int) Layers.Title;
                    _title2.Location = new Point(0, 600);
                    _title2.ZIndex = (int) Layers.Title;
                    // Both title halves start a full screen height away (600) and meet in the
                    // centre together, since both slides are waited on at once.
                    StateManager.WaitFor(_title1.SlideTo(new Point(0, 0), SlideDuration));
                    StateManager.WaitFor(_title2.SlideTo(new Point(0, 0), SlideDuration));
                    // The title sound is not handed to WaitFor, so it plays over the slides, and
                    // the step ends when the slides and the instruction clip are done.
                    AudioManager.PlaySfx(_titleSfx, 0.5f);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    break;
                #endregion
                case 2:
                    // A pause of FadeDuration between the spoken intro and the titles leaving.
                    StateManager.WaitFor(Delay(FadeDuration));
                    break;
                case 3:
                    // The halves go back to the points they came from; both slides are waited on
                    // before case 4 picks the next state.
                    StateManager.WaitFor(_title1.SlideTo(new Point(0, -600), SlideDuration));
                    StateManager.WaitFor(_title2.SlideTo(new Point(0, 600), SlideDuration));
                    AudioManager.PlaySfx(_slideSfx, 0.5f);
                    break;
                case 4:
                    // Only data set 1 starts with the scrambled dino puzzle and the strategy
                    // lesson; the others go to the short reminder.
                    if (DataSet == 1)
                    {                      
                        StateManager.GoToState(ScrambledPuzzle);
                    }
                    else
                    {
                        StateManager.GoToState(StrategyReminder);
                    }
                    break;
                // Once every case has run, each further call repeats the step, so the state stays
                // idle until a tap or a button moves to another state.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region ScrambledPuzzle

        [State(ScrambledPuzzle)]
        public void ScrambledPuzzle_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Initialize
                    // Loop runs i from 1 to 5, giving dino1 to dino5, and adds the pieces in that
                    // order so index 0 holds dino1.
                    for (var i = 1; i <= NumOfDinos; i++)
                    {
                        _dinoPuzzlePieces.Add(InitializeGraphic(string.Format("dino{0}", i), null, true));
                    }

                    _instruct2 = InitializeAudio("instruct2", AudioType.Instruction);
                    _instruct11 = InitializeAudio("instruct11", AudioType.Instruction);

                    _dropSfx = InitializeAudio("drop_sfx", AudioType.SoundEffect);
                    #endregion
                    break;
                #region Play Audio
                case 1:
                    // The overlay is created at opacity 0 and its fade is not waited on, so it
                    // darkens while the pieces slide in.
                    InitGrayFade();
                    _grayFade.FadeTo(FadeDuration, GrayBackgroundOpacity);
                    // Every piece starts at (-800, -600) and its slide is waited on; piece 0, for
                    // example, goes to (500, -250), the first start point.
                    for (var i = 0; i < _dinoPuzzlePieces.Count; i++)
                        {
                            // Pieces start past the top-left corner, one full area width and
                            // height away, so each slides in from off screen.
                            _dinoPuzzlePieces[i].Location = new Point(-MaxPieceX, -MaxPieceY);
                            _dinoPuzzlePieces[i].ZIndex = (int) Layers.DinoPuzzle;
                            // The same handler is hooked to every piece, so a tap on any one of
                            // them ends the puzzle.
                            _dinoPuzzlePieces[i].Pressed += PuzzlePieceClick;
                            _dinoPuzzlePieces[i].Enable();
                            StateManager.WaitFor(_dinoPuzzlePieces[i].SlideTo(_dinoPuzzleRandomLocations[i], SlideDuration));
                        }

                    // The drop sound starts with the instruction clip, and only the instruction is
                    // waited on.
                    AudioManager.PlaySfx(_dropSfx, 0.5f);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                    break;
                #endregion
                case 2:
                    // All pieces are highlighted in the same step that starts this clip;
                    // TeachStrategy removes the highlight in its case 0.
                    StateManager.WaitFor(AudioManager.PlayInstruction((_instruct11)));
                    _dinoPuzzlePieces.ForEach(piece => piece.Highlight());
                    break;
                case 3:
                    // Input is enabled only after both clips have been queued and the highlight
                    // set, and the state then waits in the default case for a tap.
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        
        /// <summary>
        /// Tapping any dino piece ends the scrambled puzzle.
        /// </summary>
        private void PuzzlePieceClick(object sender, PressEventArgs pressEventArgs)
        {
            // Every piece is unhooked before leaving, so a second tap cannot start TeachStrategy
            // again.
            _dinoPuzzlePieces.ForEach(piece => piece.Pressed -= PuzzlePieceClick);
            // Input is turned off before the state changes, so no further taps arrive during
            // TeachStrategy's opening steps.
            DisableUserInput(true);
            StateManager.GoToState(TeachStrategy);
        }

        /// <summary>
        /// A white rectangle at PuzzleBackground depth, created fully transparent; callers fade it
        /// to GrayBackgroundOpacity to dim the scene behind the pieces.
        /// </summary>
        private void InitGrayFade()
        {
            // The rectangle fills the whole scene at 800 by 600, centred at (0, 0), and sits on
            // layer 4, below the dino and word pieces.
            _grayFade = Factory.RectangleFactory.Create();
            _grayFade.Width = MaxPieceX;
            _grayFade.Height = MaxPieceY;
            _grayFade.SetColor(Colors.White);
            _grayFade.Location = new Point(0, 0);
            _grayFade.ZIndex = (int) Layers.PuzzleBackground;
            _grayFade.Opacity = 0;
        }
        #endregion

        #region TeachStrategy

        [State(TeachStrategy)]
        public void TeachStrategy_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Initialize
                    _instruct3 = InitializeAudio("instruct3", AudioType.Instruction);
                    _instruct4 = InitializeAudio("instruct4", AudioType.Instruction);
                    _instruct5 = InitializeAudio("instruct5", AudioType.Instruction);
                    _instruct6 = InitializeAudio("instruct6", AudioType.Instruction);

                    // Sound and clip loading are split into small methods because the
                    // StrategyReminder fallback needs the same objects.
                    InitRearrangeSfx();
                    InitInstruct7();

                    // Word pieces and the sentence are loaded here, well before case 7 and case 9
                    // first use them.
                    InitWordPuzzle();
                    InitExampleSentence();

                    // Removes the highlight that ScrambledPuzzle put on every dino.
                    _dinoPuzzlePieces.ForEach(piece => piece.Unhighlight());
                    #endregion
                    break;
                #region Play Audio
                case 1:
                    // The sound is not waited on, so it plays on while the dinos slide in the next
                    // steps.
                    AudioManager.PlaySfx(_rearrangeSfx, 0.5f);
                    break;
                
                    //slide one dino piece then play instructions - one piece at a time
                case 2:
                    // With five dinos, cases 2 and 3 each run five times: the counter goes 0 to 4
                    // across the slides, and when case 3 raises it to 5 the state moves on to case
                    // 4.
                    StateManager.WaitFor(_dinoPuzzlePieces[_pieceCounter].SlideTo(new Point(0, 0), QuickSlideDuration));
                        break;
                case 3:
                    // _pieceCounter is never reset, so this loop and the one in StrategyReminder
                    // each rely on starting from zero; both running in one session would skip the
                    // second loop's slides.
                    _pieceCounter++;

                        // Looping back to interaction 2 slides the dinos to the centre one at a
                        // time; each slide finishes before the counter moves on to the next piece.
                        if (_pieceCounter < _dinoPuzzlePieces.Count)
                        {
                            StateManager.GoToInteraction(2);
                        }
                        else
                        {
                            break;
                        }
                        break;
                #endregion
                case 4:
                    // The two strategy clips play in separate steps, so the second starts only
                    // after the first has finished.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    break;
                case 6:
                    // Each piece's fade is waited on, so the word pieces do not come in until all
                    // dinos are gone.
                    _dinoPuzzlePieces.ForEach(piece => { StateManager.WaitFor(piece.FadeTo(FadeDuration, 0)); });
                    break;
                case 7:
                    // The overlay fades out without a wait, at the same time as the word pieces
                    // start sliding.
                    _grayFade.FadeOut(QuickFadeDuration);
                    for (var i = 0; i < _wordPuzzlePieces.Count; i++)
                    {
                        // Word pieces come in from the bottom-left corner (-800, 600), while the
                        // dinos came from the top-left; each slide is waited on.
                        _wordPuzzlePieces[i].Location = new Point(-MaxPieceX, MaxPieceY);
                        _wordPuzzlePieces[i].ZIndex = (int) Layers.WordPuzzle;
                    StateManager.WaitFor(_wordPuzzlePieces[i].SlideTo(_wordPuzzleRandomLocations[i], SlideDuration));
                    }

                    AudioManager.PlaySfx(_dropSfx, 0.5f);
                    break;
                case 8:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    break;
                case 9:
                    ExampleSentencePlayAndSlide();
                    // Word pieces are raised to the StoneBox layer so they stay above the example
                    // sentence as they gather.
                    _wordPuzzlePieces.ForEach(piece => { piece.ZIndex = (int) Layers.StoneBox; });
                    // All five pieces slide to the same point (0, 0) and are waited on, while the
                    // sentence slide started above is not.
                    _wordPuzzlePieces.ForEach(piece => { StateManager.WaitFor(piece.SlideTo(new Point(0, 0), SlideDuration)); });
                    // The icon cover leaves to the left without a wait, showing whatever lies
                    // under it at layer 0.
                    _iconCover.SlideTo(new Point(-MaxPieceX, 0), SlideDuration);
                    AudioManager.PlaySfx(_slideSfx, 0.5f);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
                    break;
                case 10:
                    // Lion needs the word list that InitWordPuzzle filled in case 0; the tap
                    // handler added below is the way on from this state.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));
                        // Tapping the lion piece is the only way on to the noun definition.
                        Lion.Pressed += (s, e) =>
                        {
                            StateManager.GoToState(ImportantPiecesNouns);
                        };
                        // The tint is set before StartFlashing, so the flashing uses the pale
                        // yellow glow colour.
                        Lion.HighlightEffect = new TintEffect() { TintColor = _innerGlowColor };
                        Lion.StartFlashing();
                        Lion.Enable();
                    break;
                case 11:
                    // The state then waits in the default case until the lion is tapped.
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Starts the looping sentence animation at the right edge and slides it to the centre
        /// without a wait, so callers decide what the step waits for.
        /// </summary>
        private void ExampleSentencePlayAndSlide()
        {
            // Starts off screen to the right, at x 800 and y 400 (half of MaxPieceX), then slides
            // to the centre while it loops.
            _exampleSentence.Location = new Point(MaxPieceX, MaxPieceX / 2);
            
            _exampleSentence.Loop = true;
            _exampleSentence.Play();

            _exampleSentence.SlideTo(new Point(0, 0), SlideDuration);
        }

        private void InitExampleSentence()
        {
            _exampleSentence = InitializeAnimation("example_sentence");
        }

        private void InitRearrangeSfx()
        {
            _rearrangeSfx = InitializeAudio("rearrange_sfx", AudioType.SoundEffect);
        }

        private void InitInstruct7()
        {
            _instruct7 = InitializeAudio("instruct7", AudioType.Instruction);
        }

        /// <summary>
        /// Order of the Add calls sets each piece's index, which picks its start point from
        /// _wordPuzzleRandomLocations.
        /// </summary>
        private void InitWordPuzzle()
        {
            _wordPuzzlePieces.Add(InitializeGraphic(PuzzleThe, null, true));
            _wordPuzzlePieces.Add(InitializeGraphic(PuzzleBrown, null, true));
            _wordPuzzlePieces.Add(InitializeGraphic(PuzzleLion, null, true));
            _wordPuzzlePieces.Add(InitializeGraphic(PuzzleIs, null, true));
            _wordPuzzlePieces.Add(InitializeGraphic(PuzzleRunning, null, true));
        }

        #endregion

        #region StrategyReminder

        [State(StrategyReminder)]
        public void StrategyReminder_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Initialize
                    // An empty word list means this state was entered straight from Intro (DataSet
                    // other than 1), so ScrambledPuzzle and TeachStrategy never built these
                    // objects; a second InitWordPuzzle would add duplicates and make the Lion,
                    // Brown and Running lookups throw.
                    if (_wordPuzzlePieces.Count == 0)
                    {
                        // This fallback builds everything that later steps of this state use and
                        // that ScrambledPuzzle and TeachStrategy would otherwise have made.
                        InitWordPuzzle();
                        InitInstruct7();

                        _dropSfx = InitializeAudio("drop_sfx", AudioType.SoundEffect);

                        InitRearrangeSfx();
                        InitGrayFade();        
                        InitExampleSentence();

                        // The overlay fades in without a wait, over the scene before the dinos
                        // arrive.
                        _grayFade.FadeTo(FadeDuration, GrayBackgroundOpacity);
                    }
                    #endregion
                    break;
                #region Play Audio
                case 1:
                    // Lion flashes only if TeachStrategy ran first; StopFlashing and Disable put
                    // it back at rest before it joins the other pieces in the sentence.
                    Lion.StopFlashing();
                    Lion.Disable();
                    _wordPuzzlePieces.ForEach(piece =>
                    {
                        // All word pieces wait off screen to the right, above the dinos, until
                        // interaction 8 slides them in.
                        piece.Location = new Point(MaxPieceX, 0);
                        piece.ZIndex = TopZIndex;
                    });

                    // The dinos are disposed and rebuilt without the third InitializeGraphic
                    // argument, so these copies are set up differently from the pressable ones
                    // made in ScrambledPuzzle.
                    _dinoPuzzlePieces.ForEach(piece => piece.Dispose());
                    // Clearing after Dispose lets the loop below fill indices 0 to 4 with new
                    // pieces in the same dino1 to dino5 order.
                    _dinoPuzzlePieces.Clear();
                    for (var i = 1; i <= NumOfDinos; i++)
                    {
                        _dinoPuzzlePieces.Add(InitializeGraphic(string.Format("dino{0}", i)));
                    }

                    // One clip is loaded for every data set, and at most one more is loaded for
                    // the data set being taught.
                    _instruct8 = InitializeAudio("instruct8", AudioType.Instruction);
                    // Data set 2 teaches verbs and 3 teaches adjectives; any other value loads
                    // neither clip, and interaction 7 then plays nothing.
                    if (DataSet == 2)
                    {
                        _instruct10 = InitializeAudio("instruct10", AudioType.Instruction);
                    }
                    else if (DataSet == 3)
                    {
                        _instruct9 = InitializeAudio("instruct9", AudioType.Instruction);
                    }
                    break;
                case 2:
                    // Same entry as in ScrambledPuzzle, from (-800, -600) to the same start
                    // points, but with no press handler and no Enable.
                    for (var i = 0; i < _dinoPuzzlePieces.Count; i++)
                    {
                        _dinoPuzzlePieces[i].Location = new Point(-MaxPieceX, -MaxPieceY);
                        _dinoPuzzlePieces[i].ZIndex = (int) Layers.DinoPuzzle;
                        StateManager.WaitFor(_dinoPuzzlePieces[i].SlideTo(_dinoPuzzleRandomLocations[i], SlideDuration));
                    }
                    AudioManager.PlaySfx(_dropSfx, 0.5f);
                    break;
                #endregion
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8));
                    break;
                case 4:
                    // The sound is not waited on, so it plays on over the slides in cases 5 and 6.
                    AudioManager.PlaySfx(_rearrangeSfx, 0.5f);
                    break;
                case 5:
                    // _pieceCounter picks the piece to slide; from 0, the first pass moves dino1
                    // and case 6 then steps the counter.
                    StateManager.WaitFor(_dinoPuzzlePieces[_pieceCounter].SlideTo(new Point(0, 0), QuickSlideDuration));
                    break;
                case 6:
                    // Same one-piece-at-a-time loop as in TeachStrategy, going back to interaction
                    // 5 until every dino has slid.
                    _pieceCounter++;
                    if (_pieceCounter < _dinoPuzzlePieces.Count)
                    {
                        StateManager.GoToInteraction(5);
                    }
                    else
                    {
                        break;
                    }
                    break;
                case 7:
                    // Plays the clip loaded for this data set in case 1; with any other data set
                    // the step has nothing to wait on.
                    if (DataSet == 2)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10));
                    }
                    else if (DataSet == 3)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9));
                    }
                    break;
                case 8:
                    // In one step the overlay fades out, the icon cover leaves, the sentence
                    // slides in, the dinos fade and the word pieces gather; only the fades and
                    // word-piece slides are waited on.
                    _grayFade.FadeOut(QuickFadeDuration);
                    _iconCover.SlideTo(new Point(-MaxPieceX, 0), SlideDuration);

                    ExampleSentencePlayAndSlide();

                    _dinoPuzzlePieces.ForEach(piece => { StateManager.WaitFor(piece.FadeTo(FadeDuration, 0)); });
                    _wordPuzzlePieces.ForEach(piece => { StateManager.WaitFor(piece.SlideTo(new Point(0, 0), SlideDuration)); });
                    AudioManager.PlaySfx(_slideSfx, 0.5f);
                    break;
                case 9:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));

                    // The flashing piece matches the data set: running for verbs, brown for
                    // adjectives.
                    if (DataSet == 2)
                    {
                        // Running and Brown each need exactly one match in the word list, which
                        // holds either the pieces from TeachStrategy or the ones from the
                        // fallback.
                        Running.HighlightEffect = new TintEffect() { TintColor = _innerGlowColor };
                        Running.StartFlashing();
                        Running.Pressed += (s, e) =>
                        {
                            StateManager.GoToState(ImportantPiecesVerbs);
                        };
                        Running.Enable();
                    }
                    else if (DataSet == 3)
                    {
                        Brown.HighlightEffect = new TintEffect() { TintColor = _innerGlowColor };
                        Brown.StartFlashing();
                        Brown.Pressed += (s, e) =>
                        {
                            StateManager.GoToState(ImportantPiecesAdjectives);
                        };
                        Brown.Enable();
                    }
                    // Input is enabled for every data set, and the state then waits for a tap on
                    // the flashing piece.
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region ImportantPiecesNouns
        /// <summary>
        /// Sends the activity straight to the noun definition state.
        /// </summary>
        private void State4PieceClick()
        {
            StateManager.GoToState(ImportantPiecesNouns);
        }

        [State(ImportantPiecesNouns)]
        public void ImportantPiecesNouns_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Initialize
                    // Input is off while the definition plays and is enabled again in case 6.
                    DisableUserInput(true);

                    _partOfSpeech = InitializeAudio("part_of_speech", AudioType.VoiceOverFemale);

                    _stoneBox = InitializeGraphic("stone_box");

                    _sampleSentenceWord = InitializeAudio("sample_sentence_word", AudioType.VoiceOverFemale);

                    // The sequence starts with four clips; the Spanish-only clip and the closing
                    // clip are appended to its Audios list after it is made.
                    _nounDef = InitializeAudioSequence(
                        InitializeAudio("noundef_intro", AudioType.Instruction),
                        InitializeAudio("noundef_people", AudioType.Instruction),
                        InitializeAudio("noundef_places", AudioType.Instruction),
                        InitializeAudio("noundef_things", AudioType.Instruction));
                    // Spanish learners hear one extra clip about things; it is added before the
                    // closing clip so the sequence order stays intact.
                    if (Student.L1 == Language.Spanish)
                    {
                        _nounDef.Audios.Add(InitializeAudio("noundef_things2", AudioType.Instruction));
                    }
                    // The closing clip is added for every learner, so it always plays last.
                    _nounDef.Audios.Add(InitializeAudio("noundef_end", AudioType.Instruction));

                    _nounPeople = InitializeGraphic("noun_people");
                    _nounPlaces = InitializeGraphic("noun_places");
                    _nounThings = InitializeGraphic("noun_things");

                    _instruct12 = InitializeAudio("instruct12", AudioType.VoiceOverFemale);
                    _instruct19 = InitializeAudio("instruct19", AudioType.Instruction);
                    #endregion
                    break;
                case 1:
                    #region Play Audio
                    // The lion stops flashing but stays highlighted while the sample word is
                    // spoken.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_sampleSentenceWord));
                    Lion.StopFlashing();
                    Lion.Highlight();
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_partOfSpeech));
                    // Both clips are waited on in one step, the part-of-speech clip first and then
                    // instruct19.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct19));
                    break;
                case 3:
                    // The example sentence loops, so it is stopped before it slides out to the
                    // left.
                    if (_exampleSentence.IsPlaying) _exampleSentence.Stop();

                    // Word pieces leave to the left at x -800, and the step waits for every slide
                    // and fade.
                    _wordPuzzlePieces.ForEach(piece => StateManager.WaitFor(piece.SlideTo(new Point(-MaxPieceX, 0), SlideDuration)));
                    // FadeOut is used here where TeachStrategy used FadeTo with 0; both take
                    // FadeDuration.
                    _dinoPuzzlePieces.ForEach(piece => StateManager.WaitFor(piece.FadeOut(FadeDuration)));
                    StateManager.WaitFor(_exampleSentence.SlideTo(new Point(-MaxPieceX, MaxPieceX / 2), SlideDuration));
                    AudioManager.PlaySfx(_slideSfx, 0.5f);
                    break;
                case 4:
                    // The definition text is a child of the stone box at fixed offsets, so it
                    // moves in with the box when the box slides.
                    _definition = InitializeText(_data.Definition, 28, true, _stoneBox, 120, 201, 253);
                    // These set the text to a 515 by 128 box placed inside the stone box,
                    // justified on both edges.
                    _definition.Location = new Point(155, 165);
                    _definition.Width = 515;
                    _definition.Height = 128;
                    _definition.TextAlignment = TextAlignment.Justified;

                    // The noun pictures stay hidden here; AudioManager_AudioStarted shows each one
                    // as its clip starts.
                    _nounPeople.Visible = false;
                    _nounPeople.Location = new Point(280, 340);
                    _nounPlaces.Visible = false;
                    _nounPlaces.Location = new Point(245, 352);
                    _nounThings.Visible = false;
                    _nounThings.Location = new Point(290, 350);

                    // The box starts one scene width to the left and slides to the centre,
                    // carrying its child text with it.
                    _stoneBox.Location = new Point(-MaxPieceX, 0);
                    _stoneBox.ZIndex = (int)Layers.StoneBox;
                    StateManager.WaitFor(_stoneBox.SlideTo(new Point (0, 0), SlideDuration));
                    // The icon cover slide is waited on here, unlike in TeachStrategy where it ran
                    // without a wait.
                    StateManager.WaitFor(_iconCover.SlideTo(new Point(-MaxPieceX, 0), SlideDuration));
                    AudioManager.PlaySfx(_slideSfx, 0.5f);
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_nounDef));
                    _definition.SetHighlightColor(_textHighlightColor);
                    // Highlighting is set after the definition audio is queued, so the word is
                    // marked while the audio plays.
                    _definition.HighlightText("Nouns");
                    break;
                #endregion
                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct12));
                    // Input is enabled again, and the flashing repeat button tells the learner how
                    // to go back through the lesson.
                    NavBar.EnableButton(NavBarButton.RepeatCurrentActivity, false);
                    NavBar.StartFlashing(NavBarButton.RepeatCurrentActivity);
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }            
        }
        #endregion

        #region ImportantPiecesVerbs
        [State(ImportantPiecesVerbs)]
        public void ImportantPiecesVerbs_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Initialize
                    // Same opening as the noun state, but the verb definition is a single clip, so
                    // AudioManager_AudioStarted has no pictures to show here.
                    DisableUserInput(true);
                    _partOfSpeech = InitializeAudio("part_of_speech", AudioType.VoiceOverFemale);

                    _stoneBox = InitializeGraphic("stone_box");
                    _sampleSentenceWord = InitializeAudio("sample_sentence_word", AudioType.VoiceOverFemale);
                    _verbDef = InitializeAudio("verbdef", AudioType.Instruction);

                    _instruct12 = InitializeAudio("instruct12", AudioType.VoiceOverFemale);
                    _instruct20 = InitializeAudio("instruct20", AudioType.Instruction);
                    #endregion
                    break;
                case 1:
                    #region Play Audio
                    StateManager.WaitFor(AudioManager.PlayInstruction(_sampleSentenceWord));
                    Running.StopFlashing();
                    Running.Highlight();
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_partOfSpeech));
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct20));
                    break;
                case 3:
                    // The looping sentence is stopped before it slides out, as in the noun state.
                    if (_exampleSentence.IsPlaying) _exampleSentence.Stop();

                    _wordPuzzlePieces.ForEach(piece => StateManager.WaitFor(piece.SlideTo(new Point(-MaxPieceX, 0), SlideDuration)));
                    _dinoPuzzlePieces.ForEach(piece => StateManager.WaitFor(piece.FadeOut(FadeDuration)));
                    StateManager.WaitFor(_exampleSentence.SlideTo(new Point(-MaxPieceX, MaxPieceX / 2), SlideDuration));
                    AudioManager.PlaySfx(_slideSfx, 0.5f);
                    break;
                case 4:
                    // Same text layout as the noun state: 515 by 128 at (155, 165) inside the
                    // stone box.
                    _definition = InitializeText(_data.Definition, 28, true, _stoneBox, 120, 201, 253);
                    _definition.Location = new Point(155, 165);
                    _definition.Width = 515;
                    _definition.Height = 128;
                    _definition.TextAlignment = TextAlignment.Justified;

                    _stoneBox.Location = new Point(-MaxPieceX, 0);
                    _stoneBox.ZIndex = (int)Layers.StoneBox;
                    StateManager.WaitFor(_stoneBox.SlideTo(new Point(0, 0), SlideDuration));
                    StateManager.WaitFor(_iconCover.SlideTo(new Point(-MaxPieceX, 0), SlideDuration));
                    AudioManager.PlaySfx(_slideSfx, 0.5f);
                    break;
                case 5:
                    // The highlight is set in the step that queues the definition clip, so the
                    // word is marked while the clip plays.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_verbDef));
                    _definition.SetHighlightColor(_textHighlightColor);
                    _definition.HighlightText("Verbs");
                    break;
                #endregion
                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct12));
                    NavBar.EnableButton(NavBarButton.RepeatCurrentActivity, false);
                    NavBar.StartFlashing(NavBarButton.RepeatCurrentActivity);
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region ImportantPiecesAdjectives
        [State(ImportantPiecesAdjectives)]
        public void ImportantPiecesAdjectives_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Initialize
                    DisableUserInput(true);
                    _partOfSpeech = InitializeAudio("part_of_speech", AudioType.VoiceOverFemale);
                    _stoneBox = InitializeGraphic("stone_box");
                    _sampleSentenceWord = InitializeAudio("sample_sentence_word", AudioType.VoiceOverFemale);

                    // Five clips make the adjective sequence; AudioManager_AudioStarted reacts to
                    // the last three of them by name.
                    _adjDef = InitializeAudioSequence(
                        InitializeAudio("adjdef_intro", AudioType.Instruction),
                        InitializeAudio("adjdef_example", AudioType.Instruction),
                        InitializeAudio("adjdef_bighat", AudioType.Instruction),
                        InitializeAudio("adjdef_smallhat", AudioType.Instruction),
                        InitializeAudio("adjdef_brownhat", AudioType.Instruction));

                    // The three pictures are loaded here and positioned and hidden in case 4.
                    _adjBig = InitializeGraphic("adj_big");
                    _adjSmall = InitializeGraphic("adj_small");
                    _adjBrown = InitializeGraphic("adj_red");

                    _instruct12 = InitializeAudio("instruct12", AudioType.VoiceOverFemale);
                    _instruct21 = InitializeAudio("instruct21", AudioType.Instruction);
                    #endregion
                    break;
                #region Play Audio
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_sampleSentenceWord));
                    Brown.StopFlashing();
                    Brown.Highlight();
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_partOfSpeech));
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct21));
                    break;
                case 3:
                    // Word pieces slide out left and the dinos fade, as in the other two
                    // definition states.
                    _wordPuzzlePieces.ForEach(piece => StateManager.WaitFor(piece.SlideTo(new Point(-MaxPieceX, 0), SlideDuration)));
                    _dinoPuzzlePieces.ForEach(piece => StateManager.WaitFor(piece.FadeOut(FadeDuration)));
                    // Hidden straight away as well as faded, so the dinos cannot show behind the
                    // stone box.
                    _dinoPuzzlePieces.ForEach(piece => piece.Visible = false);
                    // The sentence moves out at a steady speed and goes to y 0, not to the raised
                    // y the noun state uses.
                    StateManager.WaitFor(_exampleSentence.MoveTo(new Point(-MaxPieceX, 0), SlideDuration, EaseType.Linear));
                    AudioManager.PlaySfx(_slideSfx, 0.5f);
                    break;
                case 4:                
                    _definition = InitializeText(_data.Definition, 28, true, _stoneBox, 120, 201, 253);
                    _definition.Location = new Point(155, 165);
                    _definition.Width = 515;
                    _definition.Height = 128;
                    _definition.TextAlignment = TextAlignment.Justified;
                    // The pictures are hidden at their positions inside the stone box until their
                    // clips start.
                    _adjBig.Visible = false;
                    _adjBig.Location = new Point(260, 345);
                    _adjSmall.Visible = false;
                    _adjSmall.Location = new Point(275, 355);
                    _adjBrown.Visible = false;
                    _adjBrown.Location = new Point(270, 360);

                    // The box slides in from x -800 to the centre, and the icon cover slide is
                    // also waited on.
                    _stoneBox.Location = new Point(-MaxPieceX, 0);
                    _stoneBox.ZIndex = (int)Layers.StoneBox;
                    StateManager.WaitFor(_stoneBox.SlideTo(new Point(0, 0), SlideDuration));
                    StateManager.WaitFor(_iconCover.SlideTo(new Point(-MaxPieceX, 0), SlideDuration));
                    AudioManager.PlaySfx(_slideSfx, 0.5f);
                    break;
                case 5:
                    // The adjective sequence plays while the word is highlighted, and the handler
                    // swaps the pictures as each hat clip starts.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_adjDef));
                    _definition.SetHighlightColor(_textHighlightColor);
                    _definition.HighlightText("Adjectives");
                    break;
                #endregion
                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct12));
                    NavBar.EnableButton(NavBarButton.RepeatCurrentActivity, false);
                    NavBar.StartFlashing(NavBarButton.RepeatCurrentActivity);
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion


        #region Event Handlers
        /// <summary>
        /// The looping example sentence is stopped before LetsGo so it does not keep playing when
        /// the activity moves on.
        /// </summary>
        public override void OnMoveOnButton()
        {
            // Stops the sentence and calls LetsGo before the base handler runs.
            _exampleSentence.Stop();
            LetsGo();

            base.OnMoveOnButton();
        }

        /// <summary>
        /// Shows the picture for each definition clip as it starts, and hides the one before, so
        /// only one picture is on screen. Clips of the other part of speech touch only their own
        /// pictures, which that state has already set up.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // A trace of the noun clips: people shows the first picture, places shows the second
            // and hides the first, and things shows the third and hides the second, which then
            // stays visible. Clips whose names match no branch, such as noundef_intro, change
            // nothing.
            if (e.Audio.AudioName == "noundef_people")
            {
                _nounPeople.Visible = true;
            }
            else if (e.Audio.AudioName == "noundef_places")
            {
                _nounPlaces.Visible = true;
                _nounPeople.Visible = false;
            }
            else if (e.Audio.AudioName == "noundef_things")
            {
                _nounThings.Visible = true;
                _nounPlaces.Visible = false;
            }
            else if (e.Audio.AudioName == "adjdef_bighat")
            {
                _adjBig.Visible = true;
            }
            else if (e.Audio.AudioName == "adjdef_smallhat")
            {
                _adjSmall.Visible = true;
                _adjBig.Visible = false;
            }
            else if (e.Audio.AudioName == "adjdef_brownhat")
            {
                _adjBrown.Visible = true;
           
                _adjSmall.Visible = false;
            }
            // The base handler runs for every clip, whether or not one of the branches above
            // matched it.
            base.AudioManager_AudioStarted(sender, e);
        }

        #endregion
    }
}
