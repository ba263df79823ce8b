/*
 * Runs a sorting activity in which each round puts one book in the centre of the screen. The child
 * taps the book to open it and hear its two pages narrated with word-by-word highlighting, then
 * drags it onto the left (fiction) or right (nonfiction) cart. Control moves through numbered
 * state methods. Each method is called once per StateManager.Interaction value and branches to
 * another state with GoToState. ActivityStart builds the scene and StartingBook builds one book
 * per round. The press handlers drive opening, closing and scoring, and Correct moves on to the
 * next book or to ActivityEnd. The states share _currentBookIndex, _bookOpeningIndex, the open,
 * moving and opened flags, and the per-skill scores in _datasetScoring, which ActivityEnd hands to
 * SetPercentageScoresData.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Core;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;

namespace Imagine.Activities.FiccionYNoFiccionPractica
{
    /// <summary>
    /// The State attributes on the methods below use the integer ids declared next.
    /// FictionNonFictionActivityBook, nested at the end, bundles the sprites of one book so that
    /// the states can open, shrink, gray and dispose a book through one object.
    /// </summary>
    [ActivitySequenceName("FantasiaYRelidadAssessment")]
    [ActivityVisibility(ReleaseLevel.Stable, ReleaseVisibility.Both)]
    [ProductFeature(Product.CL)]
    public class FiccionYNoFiccionPractica : Activity
    {
        /// <summary>
        /// Ids passed to the State attributes and to StateManager.GoToState. Changing a value
        /// changes which method every GoToState call with that constant reaches.
        /// </summary>
        protected const int ActivityStart = 1;
        protected const int StartingBookState = 2;
        protected const int TutorialState = 3;
        protected const int BookOpening = 4;
        protected const int BookClosing = 5;
        protected const int CorrectState = 6;
        protected const int IncorrectState = 7;
        protected const int ActivityEnd = 8;

        /// <summary>
        /// The wait after each animation frame during opening and closing. With the five opening
        /// frames built in StartingBook_State, a full open waits 5 × 30 = 150 in the units Delay
        /// uses.
        /// </summary>
        private const int BookOpenCloseAnimationTime = 30;
        private const int FontSize = 15;
        /// <summary>
        /// Besides fades, this value is also the highlight delay in the tutorial and the
        /// return-to-centre move time after a wrong drop.
        /// </summary>
        private const int FadeInTime = 500;
        /// <summary>
        /// Font size of the two page texts inside an open book. FontSize above is for the hint
        /// button captions.
        /// </summary>
        private const int BookFontSize = 22;
        /// <summary>
        /// Closed-book hit-box size. The nested book class reads these in CloseBook and ResizeBig,
        /// and they match the 210x255 rectangle made for each book in StartingBook_State.
        /// </summary>
        private const int BookRectangleWidth = 210;
        private const int BookRectangleHeight = 255;
        /// <summary>
        /// Captions attached to hint buttons 1 to 3 on each side. The second and third pairs are
        /// only created when DataSet allows those buttons.
        /// </summary>
        private const string FictionButtonTextString1 = "Cuento imaginario";
        private const string FictionButtonTextString2 = "Personajes imaginarios";
        private const string FictionButtonTextString3 = "Normalmente contiene ilustraciones";
        private const string NonfictionButtonTextString1 = "Información real";
        private const string NonfictionButtonTextString2 = "Personas y cosas reales";
        private const string NonfictionButtonTextString3 = "Normalmente contiene fotos o gráficas";

        /// <summary>
        /// Filled once in the constructor for the current DataSet. Its Books list is indexed by
        /// _currentBookIndex in every state, and each entry supplies BookType, SentenceOne,
        /// SentenceTwo, SkillName, AnimationFile and AudioFile.
        /// </summary>
        private readonly FiccionYNoFiccionPracticaDatsetData _data;

        /// <summary>
        /// Scale factors passed to the book's ResizeSmall while it is dragged or sits in a cart,
        /// and to ResizeBig when it returns to the centre.
        /// </summary>
        private const double SmallSize = 0.4;
        private const double BigSize = 1.0;

        /// <summary>
        /// The cart art and the splash image are placed at the top-left origin, so they are laid
        /// out as full-scene layers.
        /// </summary>
        private readonly QuaviTix.Point _cartLeftLocation = QuaviTix.Point.Origin;
        private readonly QuaviTix.Point _cartRightLocation = QuaviTix.Point.Origin;
        private readonly QuaviTix.Point _splashLocation = QuaviTix.Point.Origin;
        /// <summary>
        /// Fiction hint buttons stack on the left at x 22 and nonfiction ones on the right at x
        /// 420, in rows at y 410, 453 and 493.
        /// </summary>
        private readonly QuaviTix.Point _fictionButton1Location = new QuaviTix.Point(22, 410);
        private readonly QuaviTix.Point _nonfictionButton1Location = new QuaviTix.Point(420, 410);
        private readonly QuaviTix.Point _fictionButton2Location = new QuaviTix.Point(22, 453);
        private readonly QuaviTix.Point _nonfictionButton2Location = new QuaviTix.Point(420, 453);
        private readonly QuaviTix.Point _fictionButton3Location = new QuaviTix.Point(22, 493);
        private readonly QuaviTix.Point _nonfictionButton3Location = new QuaviTix.Point(420, 493);
        private readonly QuaviTix.Point _bookLocation = new QuaviTix.Point(400, 150);
        private readonly QuaviTix.Point _fictionLabelLocation = new QuaviTix.Point(125, 370);
        private readonly QuaviTix.Point _nonfictionLabelLocation = new QuaviTix.Point(520, 370);
        /// <summary>
        /// The tutorial cursor slides from off to the right at (850, 150) onto the book's centre
        /// position, which equals _bookLocation.
        /// </summary>
        private readonly QuaviTix.Point _cursorStartLocation = new QuaviTix.Point(850, 150);
        private readonly QuaviTix.Point _cursorEndLocation = new QuaviTix.Point(400, 150);
        /// <summary>
        /// These caption positions are offsets inside each button, because
        /// InitializeButtonHighlights parents every caption to its button.
        /// </summary>
        private readonly QuaviTix.Point _fictionLabelText1Location = new QuaviTix.Point(65, 12);
        private readonly QuaviTix.Point _nonfictionLabelText1Location = new QuaviTix.Point(60, 12);
        private readonly QuaviTix.Point _fictionLabelText2Location = new QuaviTix.Point(65, 7);
        private readonly QuaviTix.Point _nonfictionLabelText2Location = new QuaviTix.Point(60, 7);
        private readonly QuaviTix.Point _fictionLabelText3Location = new QuaviTix.Point(65, 7);
        private readonly QuaviTix.Point _nonfictionLabelText3Location = new QuaviTix.Point(60, 7);

        /// <summary>
        /// Three cart slots per side, 110 apart. Correct_State moves the sorted book's Rectangle to
        /// the next slot, so the first fiction book lands at (90, 318) and the second at (200,
        /// 318).
        /// </summary>
        private readonly QuaviTix.Point[] _fictionBookLocations = { new QuaviTix.Point(90, 318),
            new QuaviTix.Point(200, 318), new QuaviTix.Point(310, 318) };
        private readonly QuaviTix.Point[] _nonfictionBookLocations = { new QuaviTix.Point(470, 318),
            new QuaviTix.Point(580, 318), new QuaviTix.Point(690, 318) };

        /// <summary>
        /// Drop zones tested with IsCollidingWith. Both are 375 wide and 300 tall and start at y
        /// 300. The left one starts at x 15 and the right one at x 415, which leaves a 25-wide gap
        /// between them.
        /// </summary>
        private readonly Rect _leftRec = new Rect(15, 300, 375, 300);
        private readonly Rect _rightRec = new Rect(415, 300, 375, 300);

        /// <summary>
        /// One entry is appended per round, so entry i belongs to _data.Books[i]. After a book is
        /// sorted, only its cover, image and Rectangle stay alive until DisposeEverything.
        /// </summary>
        private List<FictionNonFictionActivityBook> _activityBooks;
        private IGraphic _background;
        private IGraphic _cartLeft;
        private IGraphic _cartRight;
        private IGraphic _splashImage;
        private IGraphic _cursor;
        private IGraphic _fictionLabel;
        private IGraphic _nonfictionLabel;
        private IButtonSprite _fictionButton1;
        private IButtonSprite _fictionButton2;
        private IButtonSprite _fictionButton3;
        private IButtonSprite _nonfictionButton1;
        private IButtonSprite _nonfictionButton2;
        private IButtonSprite _nonfictionButton3;
        /// <summary>
        /// Invisible hit areas built from _leftRec and _rightRec. Incorrect_State disables the
        /// wrong one and Correct_State enables both again.
        /// </summary>
        private IRectangleSprite _rightCartBox;
        private IRectangleSprite _leftCartBox;
        /// <summary>
        /// Recreated for each book in StartingBook_State. A page audio is only loaded when that
        /// page's sentence is not empty.
        /// </summary>
        private IAudio _page1Audio;
        private IAudio _page2Audio;
        private IAudio _titleAudio;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        /// <summary>
        /// Prompt clips loaded in InitializeScene. Clips 17 to 20 exist only for larger DataSet
        /// values, and 22 is loaded in ActivityEnd_State. The names of 13 to 20 are matched in
        /// AudioManager_AudioStarted to light the plaque or button that each clip explains.
        /// </summary>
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
        private IAudio _instruct13;
        private IAudio _instruct15;
        private IAudio _instruct14;
        private IAudio _instruct16;
        private IAudio _instruct17;
        private IAudio _instruct18;
        private IAudio _instruct19;
        private IAudio _instruct20;
        private IAudio _instruct21;
        private IAudio _instruct22;
        /// <summary>
        /// Set per sorted book by SetUpFinalAudioAnimation and played by PlayRandomAnimation. Both
        /// stay null when the data lists no reward or the first try was wrong.
        /// </summary>
        private IAudio _randomEndAudio;
        private IAudio _timeoutAudio;
        private IAnimation _randomEndAnimation;

        private IText _fictionButtonText1;
        private IText _fictionButtonText2;
        private IText _fictionButtonText3;
        private IText _nonfictionButtonText1;
        private IText _nonfictionButtonText2;
        private IText _nonfictionButtonText3;

        /// <summary>
        /// Idle hint timers. They are recreated in StartingBook_State for each book and disposed in
        /// Correct_State.
        /// </summary>
        private IActivityTimer _timerStartFlashing;
        private IActivityTimer _timerStopFlashing;

        /// <summary>
        /// Indexes both _data.Books and _activityBooks. It starts at 0 and only Correct_State
        /// advances it, after the current book has been sorted.
        /// </summary>
        private int _currentBookIndex;
        /// <summary>
        /// Character position in the lowercased page text from which OnCuePointReached searches for
        /// the next cued word. It is reset to 0 before each page.
        /// </summary>
        private int _highlightIndex;

        /// <summary>
        /// Per-page count of how often each lowercased word has been cued. HighlightText uses the
        /// count to pick the matching occurrence.
        /// </summary>
        private Dictionary<string, int> _wordIndex;
        /// <summary>
        /// Next free slot in _fictionBookLocations and _nonfictionBookLocations. Each is advanced
        /// after a book is moved into that cart.
        /// </summary>
        private int _fictionLocationIndex;
        private int _nonfictionLocationIndex;
        /// <summary>
        /// Index of the visible opening frame, from 0 to AnimationLength - 1. Tutorial_State,
        /// BookOpening_State and BookClosing_State share it. Each opening loop counts it up to the
        /// last frame and each closing loop counts it back to 0.
        /// </summary>
        private int _bookOpeningIndex;
        /// <summary>
        /// True from BookOpening interaction 4 until BookClosing interaction 3. While it is set, a
        /// press closes the book and the timeout audio does not make the book blink.
        /// </summary>
        private bool _bookIsOpen;
        /// <summary>
        /// Cleared on every press and set by the first move event, so BookOnPressEnded can tell a
        /// tap from a drag.
        /// </summary>
        private bool _bookIsMoving;
        /// <summary>
        /// Page selector for OnCuePointReached. It is false during page-one narration and true
        /// after BookOpening interaction 5.
        /// </summary>
        private bool _firstAudioPlayed;

        /// <summary>
        /// Starts true and is cleared after the first book is sorted. Together with TimesThrough it
        /// decides whether the tutorial runs.
        /// </summary>
        private bool _needsTutorial = true;
        /// <summary>
        /// Set true when each book starts and cleared by a wrong drop. Only a book whose flag is
        /// still true when it is sorted earns a correct point and a reward.
        /// </summary>
        private bool _isCorrectOnFirstTry;
        /// <summary>
        /// Gates dragging. It is set when a book has fully opened and cleared again in
        /// Correct_State, so each new book must be opened before it can be dragged.
        /// </summary>
        private bool _hasBookBeenOpened;

        /// <summary>
        /// Read-only protected accessors that return the live sprites, list and index used by the
        /// states.
        /// </summary>
        protected IButtonSprite test_fictionButton1 { get { return _fictionButton1; } }
        protected IButtonSprite test_fictionButton2 { get { return _fictionButton2; } }
        protected IButtonSprite test_fictionButton3 { get { return _fictionButton3; } }
        protected IButtonSprite test_nonfictionButton1 { get { return _nonfictionButton1; } }
        protected IButtonSprite test_nonfictionButton2 { get { return _nonfictionButton2; } }
        protected IButtonSprite test_nonfictionButton3 { get { return _nonfictionButton3; } }
        protected List<FictionNonFictionActivityBook> test_activityBooks { get { return _activityBooks; } }
        protected IGraphic test_fictionLabel { get { return _fictionLabel; } }
        protected IGraphic test_nonfictionLabel { get { return _nonfictionLabel; } }
        protected int test_currentBookIndex { get { return _currentBookIndex; } }
        protected IRectangleSprite test_rightCartBox { get { return _rightCartBox; } }
        protected IRectangleSprite test_leftCartBox { get { return _leftCartBox; } }

        // track the scoring of each skill
        private Dictionary<string, short[]> _datasetScoring;

        /// <summary>
        /// The data is fetched once here for the DataSet the base class provides, so every state
        /// reads the same Books list.
        /// </summary>
        public FiccionYNoFiccionPractica(ActivityDependencies dependencies)
            : base(dependencies)
        {
        	_data = new FiccionYNoFiccionPracticaDataProvider(DynamicDataProvider)
                .GetDatasetData(DataSet);
        }

        protected override void Init()
        {
            // The scoring dictionary starts empty. Skills are added only when a book with that
            // SkillName is dropped on a cart.
            _datasetScoring = new Dictionary<string, short[]>();
        }

        #region States

        [State(ActivityStart)]
        public void ActivityStart_State()
        {
            // Setup runs over several interactions because later steps rely on sprites created in
            // earlier ones. Buttons are built in interaction 0, then their highlights and labels,
            // then positions and handlers.
            switch (StateManager.Interaction)
            {
                // Input stays off for the whole intro. It is first enabled in StartingBook_State
                // interaction 5, or in Tutorial_State interaction 10 when the tutorial runs.
                case 0:
                    DisableUserInput(true);
                    InitializeScene();
                    break;

                case 1:
                    InitializeButtonHighlights();
                    break;

                case 2:
                    SetUpSceneLocations();
                    // The plaques and hint buttons play explanation audio when pressed. These
                    // handlers are attached once and removed in ActivityEnd_State.
                    _fictionLabel.Pressed += FictionLabelOnPressed;
                    _nonfictionLabel.Pressed += NonfictionLabelOnPressed;
                    _fictionButton1.Pressed += FictionButton1OnPressed;
                    _nonfictionButton1.Pressed += NonfictionButton1OnPressed;
                    // Data sets 1-2 show one hint button per side, 3-4 show two, and 5 and up show
                    // three. The same DataSet tests guard every use of buttons 2 and 3, because
                    // those sprites do not exist otherwise.
                    if (DataSet > 2)
                    {
                        _fictionButton2.Pressed += FictionButton2OnPressed;
                        _nonfictionButton2.Pressed += NonfictionButton2OnPressed;
                    }
                    if (DataSet > 4)
                    {
                        _fictionButton3.Pressed += FictionButton3OnPressed;
                        _nonfictionButton3.Pressed += NonfictionButton3OnPressed;
                    }
                    break;

                case 3:
                    // Highlight offsets are set before anything is visible. The splash then fades
                    // in and instruction1 plays over it before it fades out in interaction 5.
                    HighlightButtonLocations();
                    StateManager.WaitFor(_splashImage.FadeIn(FadeInTime));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;

                case 5:
                    StateManager.WaitFor(_splashImage.FadeOut(FadeInTime));
                    break;

                case 6:
                    // Each highlight graphic is hidden before its button fades in from the opacity
                    // 0 set in SetUpSceneLocations, so buttons appear unlit. The splash is
                    // disposed in the same step that starts these fades.
                    StateManager.WaitFor(AudioManager.Play(_instruct2));
                    _fictionButton1.ButtonHighlight.Visible = false;
                    _nonfictionButton1.ButtonHighlight.Visible = false;
                    _fictionButton1.FadeIn(FadeInTime);
                    _nonfictionButton1.FadeIn(FadeInTime);
                    _fictionButtonText1.FadeIn(FadeInTime);
                    _nonfictionButtonText1.FadeIn(FadeInTime);
                    if (DataSet > 2)
                    {
                        _fictionButton2.ButtonHighlight.Visible = false;
                        _nonfictionButton2.ButtonHighlight.Visible = false;
                        _fictionButton2.FadeIn(FadeInTime);
                        _nonfictionButton2.FadeIn(FadeInTime);
                        _fictionButtonText2.FadeIn(FadeInTime);
                        _nonfictionButtonText2.FadeIn(FadeInTime);
                    }
                    if (DataSet > 4)
                    {
                        _fictionButton3.ButtonHighlight.Visible = false;
                        _nonfictionButton3.ButtonHighlight.Visible = false;
                        _fictionButton3.FadeIn(FadeInTime);
                        _nonfictionButton3.FadeIn(FadeInTime);
                        _fictionButtonText3.FadeIn(FadeInTime);
                        _nonfictionButtonText3.FadeIn(FadeInTime);
                    }
                    // Get rid of splashImage after done with the fade animation
                    _splashImage.Dispose();
                    break;

                case 7:
                    // Instruction3 plays while the fiction buttons are highlighted. Interaction 8
                    // moves the highlight to the nonfiction buttons for instruction4, and
                    // interaction 9 clears it.
                    StateManager.WaitFor(AudioManager.Play(_instruct3));
                    _fictionButton1.Highlight();
                    if (DataSet > 2)
                    {
                        _fictionButton2.Highlight();
                    }
                    if (DataSet > 4)
                    {
                        _fictionButton3.Highlight();
                    }
                    break;

                case 8:
                    _fictionButton1.Unhighlight();
                    _nonfictionButton1.Highlight();
                    if (DataSet > 2)
                    {
                        _fictionButton2.Unhighlight();
                        _nonfictionButton2.Highlight();
                    }
                    if (DataSet > 4)
                    {
                        _fictionButton3.Unhighlight();
                        _nonfictionButton3.Highlight();
                    }
                    StateManager.WaitFor(AudioManager.Play(_instruct4));
                    break;

                case 9:
                    _nonfictionButton1.Unhighlight();
                    if (DataSet > 2)
                    {
                        _nonfictionButton2.Unhighlight();
                    }
                    if (DataSet > 4)
                    {
                        _nonfictionButton3.Unhighlight();
                    }
                    break;

                case 10:
                    // Interaction 10 is reached only after instruction4 finishes, and it starts
                    // the first book round with _currentBookIndex still 0.
                    StateManager.GoToState(StartingBookState);
                    break;

                default:
                    // Interactions past the last case repeat without doing anything. The state
                    // then idles until a handler calls GoToState. Every state below ends the same
                    // way.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(StartingBookState)]
        public void StartingBook_State()
        {
            switch (StateManager.Interaction)
            {
                // Sets up one book per round and appends it to _activityBooks, so
                // _currentBookIndex always matches the newest list entry.
                case 0:
                    // Each round starts counted as a first try. Incorrect_State clears the flag.
                    _isCorrectOnFirstTry = true;
                    // Only the exact value "F" marks a fiction book. Any other BookType is treated
                    // as nonfiction.
                    var isFictionBook = _data.Books[_currentBookIndex].BookType == "F";

                    // A page whose sentence is empty gets no narration audio. The file names are
                    // 1-based, so _currentBookIndex 0 loads "book1audio1".
                    if (_data.Books[_currentBookIndex].SentenceOne != "")
                    {
                        _page1Audio = InitializeAudio("book" + (_currentBookIndex + 1) + "audio1", AudioType.Instruction);
                    }
                    if (_data.Books[_currentBookIndex].SentenceTwo != "")
                    {
                        _page2Audio = InitializeAudio("book" + (_currentBookIndex + 1) + "audio2", AudioType.Instruction);
                    }
                    // The title clip is loaded for every book, even when both sentences are empty.
                    // BookOpening_State plays it on every opening.
                    _titleAudio = InitializeAudio("book" + (_currentBookIndex + 1) + "title", AudioType.Instruction);
                    // Picks one of the book-art variants for this round. The ids used are 1 to 4
                    // if Next treats its upper bound as exclusive.
                    var animationId = RandomFactory.Next(1, 5);

                    // Zero-size container that parents the cover, cover image and highlight.
                    // SetUpBook later sizes it to the book graphic.
                    var rect = InitializeRectangleSprite(new QuaviTix.Rect(0, 0, 0, 0), null);
                    // Five opening frames. The book class hides them and parents them to the
                    // container. SetUpBook reads one offset per frame from
                    // _animationFrameLocations, which has five entries, so the frame count and
                    // that array must stay the same length.
                    var animations = new List<IGraphic> { InitializeGraphic("FNF_book" + animationId + "_open1", null), InitializeGraphic("FNF_book" + animationId + "_open2", null), InitializeGraphic("FNF_book" + animationId + "_open3", null), InitializeGraphic("FNF_book" + animationId + "_open4", null), InitializeGraphic("FNF_book" + animationId + "_open5", null) };
                    var bookCover = InitializeGraphic("FNF_book" + animationId + "_cover", rect);
                    var bookImage = InitializeGraphic("bookCover" + (_currentBookIndex + 1), rect);
                    // The inside image and page texts are parented to the last opening frame, so
                    // they show only when the book is fully open.
                    var bookInsideImage = InitializeGraphic("bookInside" + (_currentBookIndex + 1), animations[animations.Count - 1]);
                    // This 210x255 sprite becomes the book's ObjectToClick hit box. Its size
                    // matches BookRectangleWidth and BookRectangleHeight.
                    var page1 = InitializeRectangleSprite(new QuaviTix.Rect(0, 0, 210, 255), null);
                    var leftText = InitializeText(_data.Books[_currentBookIndex].SentenceOne, BookFontSize, animations[animations.Count - 1]);
                    var rightText = InitializeText(_data.Books[_currentBookIndex].SentenceTwo, BookFontSize, animations[animations.Count - 1]);
                    var bookhighlight = InitializeGraphic("bookhighlight", rect);
                    // The arguments map by position. bookImage becomes the class's _bookCover,
                    // bookInsideImage becomes _bookInside, bookCover becomes _book, page1 becomes
                    // ObjectToClick, rect becomes Rectangle, and the two texts become Page1 and
                    // Page2.
                    _activityBooks.Add(new FictionNonFictionActivityBook(isFictionBook, bookImage, bookInsideImage, bookCover, bookhighlight, animations, page1, rect, leftText, rightText));
                    // The flashing timers are created again for each book. Correct_State disposes
                    // the previous pair before the next round starts.
                    _timerStartFlashing = InitializeActivityTimer(7000, ActivityTimerStartFlashing, false);
                    _timerStopFlashing = InitializeActivityTimer(2000, ActivityTimerStopFlashing, false);
                    break;

                case 1:
                    // The Location setter moves only the container Rectangle. SetUpBook places
                    // ObjectToClick separately at its own (400, 150), the same point.
                    _activityBooks[_currentBookIndex].Location = _bookLocation;
                    _activityBooks[_currentBookIndex].SetUpBook();
                    // The book is hidden here and shown in interaction 3, after its press handlers
                    // are attached. Opacity changes only the cover and book image.
                    _activityBooks[_currentBookIndex].Opacity(0);
                    break;

                case 2:
                    // The three press handlers are attached per book and detached in Correct_State
                    // interaction 3, before the hit box is disposed.
                    _activityBooks[_currentBookIndex].ObjectToClick.Enable();
                    _activityBooks[_currentBookIndex].ObjectToClick.PressBegan += BookOnPressBegan;
                    _activityBooks[_currentBookIndex].ObjectToClick.PressEnded += BookOnPressEnded;
                    _activityBooks[_currentBookIndex].ObjectToClick.PressMoved += BookOnPressMoved;
                    // Only page audios that were created for this book are subscribed.
                    if (_data.Books[_currentBookIndex].SentenceOne != "")
                    {
                        _page1Audio.CuePointReached += OnCuePointReached;
                    }
                    if (_data.Books[_currentBookIndex].SentenceTwo != "")
                    {
                        _page2Audio.CuePointReached += OnCuePointReached;
                    }
                    break;

                case 3:
                    _activityBooks[_currentBookIndex].Opacity(1);
                    break;

                case 4:
                    // The tutorial runs only on the first two passes through the activity and only
                    // for the first book. After it, Tutorial_State enables input itself.
                    if (TimesThrough < 2 && _needsTutorial)
                    {
                        // Leaving for TutorialState here skips interactions 5 and 6.
                        // Tutorial_State interaction 10 repeats their input and timer setup, but
                        // it plays no per-book prompt.
                        StateManager.GoToState(TutorialState);
                    }
                    break;

                case 5:
                    // Input is opened with a 15-second idle limit before the per-book prompt
                    // plays. The timeout audio is then set as the repeated last instruction, and
                    // when it starts the book flashes.
                    EnableUserInput(1000*15, false);
                    // Only books 1 to 4 have a spoken prompt, so later books play none.
                    switch (_currentBookIndex)
                    {
                        case 0:
                            StateManager.WaitFor(AudioManager.Play(_instruct7));
                            break;
                        case 1:
                            StateManager.WaitFor(AudioManager.Play(_instruct8));
                            break;
                        case 2:
                            StateManager.WaitFor(AudioManager.Play(_instruct9));
                            break;
                        case 3:
                            StateManager.WaitFor(AudioManager.Play(_instruct10));
                            break;
                    }
                    AudioManager.SetLastInstruction(_timeoutAudio);
                    break;

                case 6:
                    // The idle timer starts only after the prompt has finished, because
                    // interaction 5 waits on it.
                    _timerStartFlashing.Start();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(TutorialState)]
        public void Tutorial_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Touch devices get the finger graphic and others get a cursor. Both are
                    // disposed in interaction 10.
                    if (IsTouchScreen)
                    {
                        _cursor = InitializeGraphic("finger_swipe");
                    }
                    else
                    {
                        _cursor = InitializeGraphic("cursor");
                    }
                    break;

                case 1:
                    // The cursor glides onto the book over 1000 while instruction5 plays. The
                    // state waits only on the audio.
                    _cursor.Location = _cursorStartLocation;
                    _cursor.ZIndex = 2;
                    _cursor.MoveTo(_cursorEndLocation, 1000, EaseType.LinearInOut);
                    StateManager.WaitFor(AudioManager.Play(_instruct5));
                    break;

                case 2:
                    // The book glows for FadeInTime, then the glow is removed before the
                    // demonstration opening starts.
                    _activityBooks[_currentBookIndex].HighlightBook();
                    StateManager.WaitFor(Delay(FadeInTime));
                    break;

                case 3:
                    _activityBooks[_currentBookIndex].UnHighlightBook();
                    break;

                case 4:
                    // The demonstration opens the book from _bookOpeningIndex, which is 0 for a
                    // fresh book. Each frame waits BookOpenCloseAnimationTime before interaction 5
                    // decides whether to loop.
                    _activityBooks[_currentBookIndex].OpenBook(_bookOpeningIndex);
                    StateManager.WaitFor(Delay(BookOpenCloseAnimationTime));
                    break;

                case 5:
                    // Steps through the opening frames one at a time, waiting
                    // BookOpenCloseAnimationTime each. It stops on the last frame and leaves
                    // _bookOpeningIndex there for the closing loop.
                    if (_bookOpeningIndex < _activityBooks[_currentBookIndex].AnimationLength - 1)
                    {
                        _bookOpeningIndex += 1;
                        StateManager.GoToInteraction(4);
                    }
                    break;

                case 6:
                    // Instruction6 plays while the book is shown open. Then interactions 7 and 8
                    // close it one frame at a time.
                    StateManager.WaitFor(AudioManager.Play(_instruct6));
                    break;

                case 7:
                    _activityBooks[_currentBookIndex].CloseBook(_bookOpeningIndex);
                    StateManager.WaitFor(Delay(BookOpenCloseAnimationTime));
                    break;

                case 8:
                    // Counts back down to frame 0 so the real book opening later starts from a
                    // closed book.
                    if (_bookOpeningIndex > 0)
                    {
                        _bookOpeningIndex -= 1;
                        StateManager.GoToInteraction(7);
                    }
                    break;

                case 9:
                    // The cursor slides back off screen, and the state waits for that move before
                    // the cursor is disposed.
                    StateManager.WaitFor(_cursor.MoveTo(_cursorStartLocation, 1000, EaseType.LinearInOut));
                    break;

                case 10:
                    // The tutorial leaves _bookIsOpen and _hasBookBeenOpened false. The child's
                    // first tap therefore opens the book for real, and dragging stays off until
                    // that opening finishes.
                    AudioManager.SetLastInstruction(_timeoutAudio);
                    _cursor.Dispose();
                    EnableUserInput(1000 * 15, false);
                    _timerStartFlashing.Start();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(BookOpening)]
        public void BookOpening_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Dragging is allowed only after the first opening. _hasBookBeenOpened, set
                    // below, gates the move handler.
                    _activityBooks[_currentBookIndex].ObjectToClick.Dragging.IsEnabled = true;
                    // Stopping the idle timer keeps the book from blinking during narration.
                    _timerStartFlashing.Stop();
                    DisableUserInput(true);
                    _highlightIndex = 0;
                    // The word counters are reset before narration so highlights start at the
                    // first occurrence on each page.
                    _wordIndex.Clear();
                    _activityBooks[_currentBookIndex].HighlightBook();
                    // The title plays with the book glowing. Unhighlighting both pages clears any
                    // word highlight left from an earlier opening of the same book.
                    StateManager.WaitFor(AudioManager.Play(_titleAudio));
                    if (_data.Books[_currentBookIndex].SentenceTwo != "")
                    {
                        _activityBooks[_currentBookIndex].Page2.Unhighlight();
                    }
                    if (_data.Books[_currentBookIndex].SentenceOne != "")
                    {
                        _activityBooks[_currentBookIndex].Page1.Unhighlight();
                    }
                    break;

                case 1:
                    _activityBooks[_currentBookIndex].UnHighlightBook();
                    // The glow is removed and a 200 pause follows before the frames start.
                    StateManager.WaitFor(Delay(200));
                    break;

                case 2:
                    // This loop is the same as the tutorial's: show a frame, wait, and return to
                    // interaction 2 until the last frame is visible.
                    _activityBooks[_currentBookIndex].OpenBook(_bookOpeningIndex);
                    StateManager.WaitFor(Delay(BookOpenCloseAnimationTime));
                    break;

                case 3:
                    if (_bookOpeningIndex < _activityBooks[_currentBookIndex].AnimationLength - 1)
                    {
                        _bookOpeningIndex += 1;
                        StateManager.GoToInteraction(2);
                    }
                    break;

                case 4:
                    _hasBookBeenOpened = true;
                    _bookIsOpen = true;
                    // Input is enabled during narration so a press can close the book.
                    // BookClosing_State then interrupts the audio.
                    EnableUserInput(1000 * 15, false);
                    // With an empty first sentence nothing is waited on, and interaction 5 follows
                    // at once.
                    if (_data.Books[_currentBookIndex].SentenceOne != "")
                    {
                        StateManager.WaitFor(AudioManager.Play(_page1Audio));
                    }
                    // Cues from the first narration belong to page one. Interaction 5 flips this
                    // flag when page-two narration starts.
                    _firstAudioPlayed = false;
                    break;

                case 5:
                    // Page-one narration is over here. Later cues go to Page2, and the search
                    // position and word counts are reset so they match page two.
                    _firstAudioPlayed = true;
                    if (_data.Books[_currentBookIndex].SentenceOne != "")
                    {
                        _highlightIndex = 0;
                        _wordIndex.Clear();
                        _activityBooks[_currentBookIndex].Page1.Unhighlight();
                    }
                    if (_data.Books[_currentBookIndex].SentenceTwo != "")
                    {
                        StateManager.WaitFor(AudioManager.Play(_page2Audio));
                    }
                    break;

                case 6:
                    // After page two, its last highlighted word is cleared. The state then idles
                    // with the book open until the child presses it.
                    if (_data.Books[_currentBookIndex].SentenceTwo != "")
                    {
                        _activityBooks[_currentBookIndex].Page2.Unhighlight();
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(BookClosing)]
        public void BookClosing_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input is locked while the frames run backwards, so no new press can start
                    // another state mid-animation.
                    DisableUserInput(true);
                    // Stops narration mid-page when the child closes the book. Cue-point
                    // highlighting stops with it.
                    AudioManager.InterruptAllAudio();
                    break;

                case 1:
                    // Closing starts from the frame left by the opening loop and counts down to 0.
                    // CloseBook also restores the closed hit box at the centre.
                    _activityBooks[_currentBookIndex].CloseBook(_bookOpeningIndex);
                    StateManager.WaitFor(Delay(BookOpenCloseAnimationTime));
                    break;

                case 2:
                    if (_bookOpeningIndex > 0)
                    {
                        _bookOpeningIndex -= 1;
                        StateManager.GoToInteraction(1);
                    }
                    break;

                case 3:
                    // The book is closed again but _hasBookBeenOpened stays set, so from now on
                    // the book can be dragged.
                    _bookIsOpen = false;
                    EnableUserInput(1000 * 15, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CorrectState)]
        public void Correct_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The timers are disposed here and new ones are made in StartingBook_State.
                    // Clearing the opened flag means the next book must be tapped open before it
                    // can be dragged.
                    _hasBookBeenOpened = false;
                    _timerStartFlashing.Dispose();
                    _timerStopFlashing.Dispose();
                    AudioManager.InterruptAllAudio();
                    DisableUserInput(true);
                    break;

                case 1:
                    // The plaque highlights that chose this state are cleared while the correct
                    // sound plays.
                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, 0.5f));
                    _nonfictionLabel.Unhighlight();
                    _fictionLabel.Unhighlight();
                    // Only a book that is still big is shrunk, because ResizeSmall scales relative
                    // to the current size and doing it twice would shrink the book further.
                    if (!_activityBooks[_currentBookIndex].IsSmall)
                    {
                        _activityBooks[_currentBookIndex].ResizeSmall(SmallSize);
                    }

                    if (_activityBooks[_currentBookIndex].FictionBook)
                    {
                        // Each cart has three slots, and the slot index moves on after each placed
                        // book. The slot arrays assume at most three books of each type.
                        StateManager.WaitFor(_activityBooks[_currentBookIndex].Rectangle.MoveTo(_fictionBookLocations[_fictionLocationIndex], 500, EaseType.LinearInOut));
                        _fictionLocationIndex += 1;
                    }
                    else
                    {
                        StateManager.WaitFor(_activityBooks[_currentBookIndex].Rectangle.MoveTo(_nonfictionBookLocations[_nonfictionLocationIndex], 500, EaseType.LinearInOut));
                        _nonfictionLocationIndex += 1;
                    }

                    // update the scoring only if it is correct on the first try
                    if (_isCorrectOnFirstTry)
                    {
                        // A first-try correct answer adds one to both counters. Each skill's array
                        // holds [correct, attempts], so a skill answered right first time on two
                        // books ends up as {2, 2}.
                        if (!_datasetScoring.ContainsKey(_data.Books[_currentBookIndex].SkillName))
                        {
                            _datasetScoring[_data.Books[_currentBookIndex].SkillName] = new[] { (short)1, (short)1 };
                        }
                        else
                        {
                            var scores = _datasetScoring[_data.Books[_currentBookIndex].SkillName];
                            scores[0]++;
                            scores[1]++;
                            _datasetScoring[_data.Books[_currentBookIndex].SkillName] = scores;
                        }

                    }
                    // This must run after the score update, because it reads _isCorrectOnFirstTry.
                    // A reward animation and sound are set up only for a first-try success that
                    // has files listed in the data.
                    SetUpFinalAudioAnimation();
                    break;

                case 2:
                    // Waits on the single event PlayRandomAnimation returns. That event is a zero
                    // delay when there is no reward.
                    StateManager.WaitFor(PlayRandomAnimation());
                    break;

                case 3:
                    _activityBooks[_currentBookIndex].UnHighlightBook();
                    // After the 1000 pause, the book's sorting-only pieces are freed, and the
                    // carts, plaques, buttons and every earlier book are ungrayed, which undoes
                    // what Incorrect_State may have grayed.
                    StateManager.WaitFor(Delay(1000));
                    // Handlers are removed before DisposeInternals frees the hit rectangle and
                    // pages, so no event reaches disposed sprites. _page1Audio and _page2Audio are
                    // reassigned for the next book.
                    if (_data.Books[_currentBookIndex].SentenceOne != "")
                    {
                        _page1Audio.CuePointReached -= OnCuePointReached;
                    }
                    if (_data.Books[_currentBookIndex].SentenceTwo != "")
                    {
                        _page2Audio.CuePointReached -= OnCuePointReached;
                    }
                    _activityBooks[_currentBookIndex].ObjectToClick.PressBegan -= BookOnPressBegan;
                    _activityBooks[_currentBookIndex].ObjectToClick.PressEnded -= BookOnPressEnded;
                    _activityBooks[_currentBookIndex].ObjectToClick.PressMoved -= BookOnPressMoved;
                    _activityBooks[_currentBookIndex].DisposeInternals();
                    // Once one book has been sorted, later books never repeat the hand-over
                    // tutorial.
                    _needsTutorial = false;
                    _leftCartBox.Enable();
                    _rightCartBox.Enable();
                    _nonfictionButton1.Ungray();
                    _fictionButton1.Ungray();
                    _nonfictionButton1.Enable();
                    _fictionButton1.Enable();
                    if (DataSet > 2)
                    {
                        _nonfictionButton2.Ungray();
                        _fictionButton2.Ungray();
                        _nonfictionButton2.Enable();
                        _fictionButton2.Enable();
                    }
                    if (DataSet > 4)
                    {
                        _nonfictionButton3.Ungray();
                        _fictionButton3.Ungray();
                        _nonfictionButton3.Enable();
                        _fictionButton3.Enable();
                    }
                    for (var i = 0; i < _activityBooks.Count; i++)
                    {
                        _activityBooks[i].UngrayBook();
                    }
                    _cartLeft.Ungray();
                    _cartRight.Ungray();
                    _nonfictionLabel.Ungray();
                    _fictionLabel.Ungray();
                    break;

                case 4:
                    // Moves to the next book until the data set runs out, then ends the activity.
                    if (_currentBookIndex < _data.Books.Count - 1)
                    {
                        _currentBookIndex += 1;
                        StateManager.GoToState(StartingBookState);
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

        [State(IncorrectState)]
        public void Incorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Only the start timer is stopped. Nothing in this state restarts it, so a
                    // book that has been dropped wrongly does not blink on idle.
                    _timerStartFlashing.Stop();
                    AudioManager.InterruptAllAudio();
                    DisableUserInput(true);
                    break;

                case 1:
                    // A wrong drop leaves only the right cart's plaque able to light, because
                    // grayed carts are never lit by BookOnPressMoved. A book can therefore reach
                    // this state at most once.
                    _isCorrectOnFirstTry = false;
                    // A wrong drop adds an attempt without a correct point and clears
                    // _isCorrectOnFirstTry. Later correct drops on this book then leave the score
                    // unchanged. Example: wrong then right gives {0, 1} for a new skill.
                    if (!_datasetScoring.ContainsKey(_data.Books[_currentBookIndex].SkillName))
                    {
                        _datasetScoring[_data.Books[_currentBookIndex].SkillName] = new short[] { 0, 1 };
                    }
                    else
                    {
                        var scores = _datasetScoring[_data.Books[_currentBookIndex].SkillName];
                        scores[1]++;
                        _datasetScoring[_data.Books[_currentBookIndex].SkillName] = scores;
                    }
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 0.5f));

                    // After a wrong drop the wrong cart, its plaque, its hint buttons and the
                    // other same-type books are grayed and disabled, so the next drop can only go
                    // to the right cart. Correct_State ungrays everything again.
                    if (_activityBooks[_currentBookIndex].FictionBook)
                    {
                        // Before graying, the plaque that was lit by the wrong drop is unlit, so
                        // it does not stay highlighted under the gray sprite.
                        _nonfictionLabel.Unhighlight();
                        _cartRight.Gray();
                        _rightCartBox.Disable();
                        _nonfictionLabel.Gray();
                        _nonfictionButton1.Gray();
                        _nonfictionButton1.Disable();
                        if (DataSet > 2)
                        {
                            _nonfictionButton2.Gray();
                            _nonfictionButton2.Disable();
                        }
                        if (DataSet > 4)
                        {
                            _nonfictionButton3.Gray();
                            _nonfictionButton3.Disable();
                        }

                        for (var i = 0; i < _activityBooks.Count; i++)
                        {
                            // The last book in the list is the one being sorted right now, because
                            // books are added one per round. It is skipped so the current book is
                            // never grayed.
                            if (!_activityBooks[i].FictionBook && i != _activityBooks.Count - 1)
                            {
                                _activityBooks[i].GrayBook();
                            }
                        }
                    }
                    else
                    {
                        _fictionLabel.Unhighlight();
                        _cartLeft.Gray();
                        _leftCartBox.Disable();
                        _fictionLabel.Gray();
                        _fictionButton1.Gray();
                        _fictionButton1.Disable();
                        if (DataSet > 2)
                        {
                            _fictionButton2.Gray();
                            _fictionButton2.Disable();
                        }
                        if (DataSet > 4)
                        {
                            _fictionButton3.Gray();
                            _fictionButton3.Disable();
                        }

                        for (var i = 0; i < _activityBooks.Count; i++)
                        {
                            if (_activityBooks[i].FictionBook && i != _activityBooks.Count - 1)
                            {
                                _activityBooks[i].GrayBook();
                            }
                        }
                    }
                    // The book returns full size to the centre so the child can try again.
                    _activityBooks[_currentBookIndex].ResizeBig(BigSize);
                    // The container and hit box glide back together over FadeInTime. The state
                    // does not wait for the move.
                    _activityBooks[_currentBookIndex].MoveTo(_bookLocation, FadeInTime);
                    break;

                case 2:
                    if (_activityBooks[_currentBookIndex].FictionBook)
                    {
                        // The correct plaque is lit while the matching hint, instruction11 for
                        // fiction and instruction12 for nonfiction, plays. Interaction 3 unlights
                        // both plaques and gives input back.
                        StateManager.WaitFor(AudioManager.Play(_instruct11));
                        _fictionLabel.Highlight();
                    }
                    else
                    {
                        _nonfictionLabel.Highlight();
                        StateManager.WaitFor(AudioManager.Play(_instruct12));
                    }
                    break;

                case 3:
                    _fictionLabel.Unhighlight();
                    _nonfictionLabel.Unhighlight();
                    EnableUserInput(1000 * 15, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ActivityEnd)]
        public void ActivityEnd_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The closing instruction plays while every plaque and button handler is
                    // detached and the collected scores are submitted.
                    StateManager.WaitFor(AudioManager.Play(_instruct21));
                    _instruct22 = InitializeAudio("lets_go", AudioType.Instruction);

                    _fictionButton1.Pressed -= FictionButton1OnPressed;
                    _nonfictionButton1.Pressed -= NonfictionButton1OnPressed;
                    if (DataSet > 2)
                    {
                        _fictionButton2.Pressed -= FictionButton2OnPressed;
                        _nonfictionButton2.Pressed -= NonfictionButton2OnPressed;
                    }
                    if (DataSet > 4)
                    {
                        _fictionButton3.Pressed -= FictionButton3OnPressed;
                        _nonfictionButton3.Pressed -= NonfictionButton3OnPressed;
                    }
                    _fictionLabel.Pressed -= FictionLabelOnPressed;
                    _nonfictionLabel.Pressed -= NonfictionLabelOnPressed;
                    // Each entry holds {correct, attempts} for one SkillName. Skills of books
                    // never dropped on a cart do not appear.
                    SetPercentageScoresData(_datasetScoring);
                    break;

                case 1:
                    EnableUserInput(1000 * 15, false);
                    // The final prompt plays and the Next button is enabled and starts flashing.
                    // LetsGo then disposes the scene.
                    AudioManager.PlayInstruction(_instruct22);
                    NavBar.EnableButton(NavBarButton.Next, false);
                    NavBar.StartFlashing(NavBarButton.Next);
                    NavBar.LegacyShow(false, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion States

        #region OverrideMethods

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Cases match the names given to InitializeAudio, so renaming an audio file name
            // breaks its highlight. The base handler runs after the local effects.
            switch (e.Audio.AudioName)
            {
                // The timeout prompt makes a closed book blink for as long as it plays. While the
                // book is open the blinking is skipped.
                case "timeoutaudio":
                    // An open book does not blink, because the blinking highlight would sit over
                    // the open pages.
                    if (_bookIsOpen) break;
                    _activityBooks[_currentBookIndex].StartFlashing();
                    break;
                // Each explanation clip lights its own plaque or hint button while it plays, and
                // AudioStopped turns the highlight off.
                case "instruction13":
                    _fictionLabel.Highlight();
                    break;
                case "instruction14":
                    _nonfictionLabel.Highlight();
                    break;
                case "instruction15":
                    _fictionButton1.Highlight();
                    break;
                case "instruction16":
                    _nonfictionButton1.Highlight();
                    break;
                case "instruction17":
                    _fictionButton2.Highlight();
                    break;
                case "instruction18":
                    _nonfictionButton2.Highlight();
                    break;
                case "instruction19":
                    _fictionButton3.Highlight();
                    break;
                case "instruction20":
                    _nonfictionButton3.Highlight();
                    break;
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // Mirrors AudioManager_AudioStarted. Each sprite lit when a clip started is unlit when
            // that clip stops.
            switch (e.Audio.AudioName)
            {
                case "timeoutaudio":
                    if (_bookIsOpen) break;
                    _activityBooks[_currentBookIndex].StopFlashing();
                    break;
                case "instruction13":
                    _fictionLabel.Unhighlight();
                    break;
                case "instruction14":
                    _nonfictionLabel.Unhighlight();
                    break;
                case "instruction15":
                    _fictionButton1.Unhighlight();
                    break;
                case "instruction16":
                    _nonfictionButton1.Unhighlight();
                    break;
                case "instruction17":
                    _fictionButton2.Unhighlight();
                    break;
                case "instruction18":
                    _nonfictionButton2.Unhighlight();
                    break;
                case "instruction19":
                    _fictionButton3.Unhighlight();
                    break;
                case "instruction20":
                    _nonfictionButton3.Unhighlight();
                    break;

            }
            base.AudioManager_AudioStopped(sender, e);
        }

        public override void LetsGo()
        {
            // The scene is disposed before the base class continues.
            DisposeEverything();
            base.LetsGo();
        }

        #endregion OverrideMethods

        #region Private methods

        private void ActivityTimerStopFlashing(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            // StopFlashing also hides the highlight, so the book is left unlit after the 2000
            // blink.
            _activityBooks[_currentBookIndex].StopFlashing();
        }

        /// <summary>
        /// After the 7-second idle timer the book starts blinking, and the 2-second timer then
        /// stops it.
        /// </summary>
        private void ActivityTimerStartFlashing(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            // Starting the stop timer here ties every blink period to the same 2000 length.
            _activityBooks[_currentBookIndex].StartFlashing();
            _timerStopFlashing.Start();
        }

        private void NonfictionButton1OnPressed(object sender, PressEventArgs pressEventArgs)
        {
            const bool dontLockNavBar = false;
            // Hint clips do not lock the nav bar. The mapping is fiction buttons 1 to 3 to
            // instructions 15, 17 and 19, nonfiction buttons to 16, 18 and 20, and the plaques to
            // 13 and 14. AudioManager_AudioStarted lights the matching sprite.
            AudioManager.Play(_instruct16, dontLockNavBar);
        }

        private void FictionButton1OnPressed(object sender, PressEventArgs pressEventArgs)
        {
            const bool dontLockNavBar = false;
            AudioManager.Play(_instruct15, dontLockNavBar);
        }

        private void NonfictionButton2OnPressed(object sender, PressEventArgs pressEventArgs)
        {
            const bool dontLockNavBar = false;
            AudioManager.Play(_instruct18, dontLockNavBar);
        }

        private void FictionButton2OnPressed(object sender, PressEventArgs pressEventArgs)
        {
            const bool dontLockNavBar = false;
            AudioManager.Play(_instruct17, dontLockNavBar);
        }

        private void NonfictionButton3OnPressed(object sender, PressEventArgs pressEventArgs)
        {
            const bool dontLockNavBar = false;
            AudioManager.Play(_instruct20, dontLockNavBar);
        }

        private void FictionButton3OnPressed(object sender, PressEventArgs pressEventArgs)
        {
            const bool dontLockNavBar = false;
            AudioManager.Play(_instruct19, dontLockNavBar);
        }

        private void NonfictionLabelOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            const bool dontLockNavBar = false;
            AudioManager.Play(_instruct14, dontLockNavBar);
        }

        private void FictionLabelOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            const bool dontLockNavBar = false;
            AudioManager.Play(_instruct13, dontLockNavBar);
        }

        /// <summary>
        /// Karaoke-style word highlight driven by audio cue points. _firstAudioPlayed selects the
        /// page: false while page-one audio plays, true once BookOpening reaches interaction 5 and
        /// page-two audio starts.
        /// </summary>
        private void OnCuePointReached(object sender, CuePointReachedEventArgs e)
        {
            // The text object is chosen fresh on every cue, so cues that arrive after the flag
            // flips go to page two.
            IText textObject;
            if (!_firstAudioPlayed)
            {
                textObject = _activityBooks[_currentBookIndex].Page1;
            }
            else
            {
                textObject = _activityBooks[_currentBookIndex].Page2;
            }
            // The previous word's highlight is cleared first, so only one word is lit at a time.
            textObject.Unhighlight();
            // The cue text and the page text are both lowercased, so the case of the cue does not
            // affect the search or the counts.
            var word = e.Text.ToLower();
            var fullSentence = textObject.GetText().ToLower();
            // The search starts at the last matched position so a repeated word is found in
            // reading order. When the word is not found, _highlightIndex keeps its old value and
            // the highlight still falls back to the occurrence count below.
            var index = fullSentence.IndexOf(word, _highlightIndex, StringComparison.Ordinal);
            if (index >= 0)
            {
                _highlightIndex = index;
            }
            // Counts how many times each lowercased word has been cued on this page, so the second
            // "el" highlights the second occurrence. Example: cues "el", "gato", "el" give counts
            // 1, 1, 2, and the last call is HighlightText("el", 2). The dictionary is cleared
            // before each page, otherwise counts would carry over and point past the page's
            // occurrences.
            if (_wordIndex.ContainsKey(word))
            {
                _wordIndex[word] += 1;
            }
            else
            {
                _wordIndex.Add(word, 1);
            }
            // Sets the highlight colour from RGB components before marking the occurrence chosen
            // by the count.
            textObject.SetHighlightColor(255, 69, 0);
            textObject.HighlightText(word, _wordIndex[word]);
        }

        /// <summary>
        /// Release handler for the book's hit rectangle. A single release can open the book, snap
        /// it back, or score the drop, depending on flags set by the press and move handlers.
        /// </summary>
        private void BookOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            var rect = sender as IRectangleSprite;
            // Events from a sender that is not a rectangle sprite are ignored.
            if (rect == null) { return; }
            // Dragging only happens after the book has been opened once. A drop outside both
            // carts, or onto a grayed cart, snaps the book back to the centre at full size.
            if (_hasBookBeenOpened)
            {
                // Three cases snap back: a drop touching neither box, a drop touching the left box
                // while the left cart is grayed, or a drop touching the right box while the right
                // cart is grayed. In each of them the move handler has left the matching plaque
                // unlit, so the scoring checks below do nothing.
                if ((!rect.IsCollidingWith(_leftCartBox) && !rect.IsCollidingWith(_rightCartBox)) || (rect.IsCollidingWith(_leftCartBox) && _cartLeft.IsGrayed) || (rect.IsCollidingWith(_rightCartBox) && _cartRight.IsGrayed))
                {
                    rect.Location = _bookLocation;
                    _activityBooks[_currentBookIndex].Location = _bookLocation;
                    _activityBooks[_currentBookIndex].ResizeBig(BigSize);
                }
            }

            // A release without movement on a closed book is a tap, and a tap opens the book.
            // _bookIsMoving is reset on each press, so a drag followed by a release does not
            // reopen the book.
            if (!_bookIsOpen && !_bookIsMoving)
            {
                // A tap on a closed book also reaches the scoring checks. With no drag, neither
                // plaque is lit, so only the opening transition happens.
                StateManager.GoToState(BookOpening);
            }
            // Which cart was hit comes from the plaque highlights that BookOnPressMoved sets. A
            // highlight that matches the book type scores correct, the other plaque scores
            // incorrect, and when neither plaque is lit the drop is not scored.
            if ((_fictionLabel.IsHighlighted && _activityBooks[_currentBookIndex].FictionBook) ||
                (_nonfictionLabel.IsHighlighted && !_activityBooks[_currentBookIndex].FictionBook))
            {
                StateManager.GoToState(CorrectState);
            }
            else if ((_fictionLabel.IsHighlighted && !_activityBooks[_currentBookIndex].FictionBook) ||
                     (_nonfictionLabel.IsHighlighted && _activityBooks[_currentBookIndex].FictionBook))
            {
                StateManager.GoToState(IncorrectState);
            }
        }

        /// <summary>
        /// Pressing an open book closes it. The moving flag is cleared on every press so the next
        /// release counts as a tap unless a move event follows.
        /// </summary>
        private void BookOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            if (_bookIsOpen)
            {
                // The book closes on press, not on release, so the same touch cannot also count as
                // a tap.
                StateManager.GoToState(BookClosing);
            }
            _bookIsMoving = false;
        }

        /// <summary>
        /// Moves the book with the pointer once the book has been opened. The first move of a drag
        /// shrinks it to SmallSize. Each plaque is lit only when its cart box is hit, the other
        /// plaque is not already lit, and the cart is not grayed, so at most one plaque is lit at a
        /// time.
        /// </summary>
        private void BookOnPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            var rect = sender as IRectangleSprite;
            // Move events from other senders are ignored. Before the first opening, moves do
            // nothing.
            if (rect == null) { return; }
            if (_hasBookBeenOpened)
            {
                if (!_bookIsMoving)
                {
                    // Only the first move of a drag shrinks the book, because ResizeSmall scales
                    // from the current size.
                    _activityBooks[_currentBookIndex].ResizeSmall(SmallSize);
                }
                _bookIsMoving = true;
                // The hit box follows the pointer, and the visible book's container is moved to
                // the same point.
                rect.Location = pressEventArgs.Point;
                _activityBooks[_currentBookIndex].Location = rect.Location;
                // This check runs before the right-cart check, so when the book overlaps both
                // boxes the fiction plaque wins and the nonfiction plaque stays off.
                if (rect.IsCollidingWith(_leftCartBox) && !_nonfictionLabel.IsHighlighted && !_cartLeft.IsGrayed)
                {
                    _fictionLabel.Highlight();
                }
                else
                {
                    _fictionLabel.Unhighlight();
                }
                if (rect.IsCollidingWith(_rightCartBox) && !_fictionLabel.IsHighlighted && !_cartRight.IsGrayed)
                {
                    _nonfictionLabel.Highlight();
                }
                else
                {
                    _nonfictionLabel.Unhighlight();
                }
            }
        }

        /// <summary>
        /// Frees the scene before base.LetsGo. The DataSet guards match the ones used when the
        /// buttons were created.
        /// </summary>
        private void DisposeEverything()
        {
            // The reward animation may be null when the last sorted book had none.
            if (_randomEndAnimation != null)
            {
                _randomEndAnimation.Dispose();
            }
            _leftCartBox.Dispose();
            _rightCartBox.Dispose();
            _fictionButton1.ButtonHighlight.Dispose();
            _fictionButton1.Dispose();
            _nonfictionButton1.ButtonHighlight.Dispose();
            _nonfictionButton1.Dispose();
            _fictionButtonText1.Dispose();
            _nonfictionButtonText1.Dispose();
            if (DataSet > 2)
            {
                _fictionButton2.ButtonHighlight.Dispose();
                _fictionButton2.Dispose();
                _nonfictionButton2.ButtonHighlight.Dispose();
                _nonfictionButton2.Dispose();
                _fictionButtonText2.Dispose();
                _nonfictionButtonText2.Dispose();
            }
            if (DataSet > 4)
            {
                _fictionButton3.ButtonHighlight.Dispose();
                _fictionButton3.Dispose();
                _nonfictionButton3.ButtonHighlight.Dispose();
                _nonfictionButton3.Dispose();
                _fictionButtonText3.Dispose();
                _nonfictionButtonText3.Dispose();
            }
            _fictionLabel.Dispose();
            _nonfictionLabel.Dispose();
            _fictionLabel.HighlightSprite.Dispose();
            _fictionLabel.GraySprite.Dispose();
            _nonfictionLabel.HighlightSprite.Dispose();
            _nonfictionLabel.GraySprite.Dispose();
            // Each book's Dispose frees only its cover, image and container. Correct_State already
            // freed the other pieces of every sorted book.
            foreach (var book in _activityBooks)
            {
                book.Dispose();
            }
            _background.Dispose();
            _cartLeft.Dispose();
            // Gray sprites are disposed after their owners. The plaques' highlight and gray
            // sprites are freed the same way above.
            _cartLeft.GraySprite.Dispose();
            _cartRight.Dispose();
            _cartRight.GraySprite.Dispose();
        }

        /// <summary>
        /// Always returns one wait event. It is the reward animation with its sound, the sound
        /// alone, or a zero delay, so the state machine can always wait on it.
        /// </summary>
        private WaitEvent[] PlayRandomAnimation()
        {
            // The reward audio is played without locking the nav bar.
            const bool dontLock = false;
            var waitEvents = new WaitEvent[1];
            if (_randomEndAnimation != null)
            {
                _randomEndAnimation.Location = QuaviTix.Point.Origin;
                // A ZIndex of -1 keeps the animation in front of the background, which
                // SetUpSceneLocations puts at -2.
                _randomEndAnimation.ZIndex = -1;
                // When an animation exists, the state waits on the animation, and its sound plays
                // alongside.
                waitEvents[0] = _randomEndAnimation.Play();
                AudioManager.Play(_randomEndAudio, dontLock);
                _activityBooks[_currentBookIndex].HighlightBook();
            }
            else if (_randomEndAudio != null)
            {
                waitEvents[0] = AudioManager.Play(_randomEndAudio, dontLock);
                _activityBooks[_currentBookIndex].HighlightBook();
            }
            else
            {
                waitEvents[0] = Delay(0);
            }
            return waitEvents;
        }

        /// <summary>
        /// A book with no reward data, or a wrong first try, clears the previous book's animation,
        /// so a reward from an earlier book is never replayed.
        /// </summary>
        private void SetUpFinalAudioAnimation()
        {
            // The animation and the audio are decided separately. A book that lists only an
            // AudioFile gets sound without animation.
            if (_data.Books[_currentBookIndex].AnimationFile != "" && _isCorrectOnFirstTry)
            {
                // A new animation replaces the previous book's reference here without disposing
                // the old one.
                _randomEndAnimation = InitializeAnimation(_data.Books[_currentBookIndex].AnimationFile);
            }
            else if (_randomEndAnimation != null)
            {
                _randomEndAnimation.Dispose();
                _randomEndAnimation = null;
            }
            if (_data.Books[_currentBookIndex].AudioFile != "" && _isCorrectOnFirstTry)
            {
                _randomEndAudio = InitializeAudio(_data.Books[_currentBookIndex].AudioFile, AudioType.Sfx);
            }
            else if (_randomEndAudio != null)
            {
                _randomEndAudio = null;
            }
        }

        private void HighlightButtonLocations()
        {
            // Offsets are relative to each button, because InitializeButtonHighlights parents
            // every highlight to its button. They shift each glow slightly up and left of the
            // icon.
            _fictionButton1.ButtonHighlight.Location = new QuaviTix.Point(-8, -4);
            _nonfictionButton1.ButtonHighlight.Location = new QuaviTix.Point(-8, -3);
            if (DataSet > 2)
            {
                _fictionButton2.ButtonHighlight.Location = new QuaviTix.Point(-8, -8);
                _nonfictionButton2.ButtonHighlight.Location = new QuaviTix.Point(-8, -9);
            }
            if (DataSet > 4)
            {
                _fictionButton3.ButtonHighlight.Location = new QuaviTix.Point(-8, -9);
                _nonfictionButton3.ButtonHighlight.Location = new QuaviTix.Point(-8, -9);
            }
        }

        /// <summary>
        /// Hint buttons and their texts start invisible, then fade in during ActivityStart
        /// interaction 6. Each gray sprite sits 6 px right and 7 px down from its plaque.
        /// </summary>
        private void SetUpSceneLocations()
        {
            // Layer order: the background at -2, the plaques at 1 and the splash at 2. The hint
            // buttons keep their default layer.
            _background.ZIndex = -2;
            _fictionLabel.Location = _fictionLabelLocation;
            _fictionLabel.GraySprite.Location = new QuaviTix.Point(_fictionLabelLocation.X + 6, _fictionLabelLocation.Y + 7);
            _nonfictionLabel.Location = _nonfictionLabelLocation;
            _nonfictionLabel.GraySprite.Location = new QuaviTix.Point(_nonfictionLabelLocation.X + 6, _nonfictionLabelLocation.Y + 7);
            // The plaques are enabled so a press plays their explanation audio. The gray sprite
            // offset keeps the gray art aligned when Gray is applied.
            _fictionLabel.Enable();
            _nonfictionLabel.Enable();
            _fictionLabel.ZIndex = 1;
            _nonfictionLabel.ZIndex = 1;
            _background.Location = QuaviTix.Point.Origin;
            _fictionButton1.Location = _fictionButton1Location;
            _nonfictionButton1.Location = _nonfictionButton1Location;
            _fictionButton1.Enable();
            _nonfictionButton1.Enable();
            // Buttons and captions start fully transparent, because ActivityStart interaction 6
            // fades them in.
            _fictionButton1.Opacity = 0;
            _nonfictionButton1.Opacity = 0;
            _fictionButtonText1.Location = _fictionLabelText1Location;
            _nonfictionButtonText1.Location = _nonfictionLabelText1Location;
            _fictionButtonText1.Opacity = 0;
            _nonfictionButtonText1.Opacity = 0;
            if (DataSet > 2)
            {
                _fictionButton2.Location = _fictionButton2Location;
                _nonfictionButton2.Location = _nonfictionButton2Location;
                _fictionButton2.Enable();
                _nonfictionButton2.Enable();
                _fictionButton2.Opacity = 0;
                _nonfictionButton2.Opacity = 0;
                _fictionButtonText2.Location = _fictionLabelText2Location;
                _nonfictionButtonText2.Location = _nonfictionLabelText2Location;
                _fictionButtonText2.Opacity = 0;
                _nonfictionButtonText2.Opacity = 0;
            }
            if (DataSet > 4)
            {
                _fictionButton3.Location = _fictionButton3Location;
                _nonfictionButton3.Location = _nonfictionButton3Location;
                _fictionButton3.Enable();
                _nonfictionButton3.Enable();
                _fictionButton3.Opacity = 0;
                _nonfictionButton3.Opacity = 0;
                _fictionButtonText3.Location = _fictionLabelText3Location;
                _nonfictionButtonText3.Location = _nonfictionLabelText3Location;
                _fictionButtonText3.Opacity = 0;
                _nonfictionButtonText3.Opacity = 0;
            }
            _cartLeft.Location = _cartLeftLocation;
            _cartRight.Location = _cartRightLocation;
            // Both drop zones start active. Only Incorrect_State disables one of them.
            _leftCartBox.Enable();
            _rightCartBox.Enable();
            _splashImage.Location = _splashLocation;
            _splashImage.Opacity = 0;
            _splashImage.ZIndex = 2;
        }

        private void InitializeButtonHighlights()
        {
            // This runs in interaction 1 because the buttons it decorates are created in
            // interaction 0.
            _fictionButton1.ButtonHighlight = InitializeGraphic("FNF_icon_fictionbook_hi");
            _fictionButton1.ButtonHighlight.ChangeParentTo(_fictionButton1, false);
            _nonfictionButton1.ButtonHighlight = InitializeGraphic("FNF_icon_nonfiction_book_hi");
            _nonfictionButton1.ButtonHighlight.ChangeParentTo(_nonfictionButton1, false);
            // Each caption is parented to its button, so the caption locations set later are
            // offsets inside the button.
            _fictionButtonText1 = InitializeText(FictionButtonTextString1, FontSize, _fictionButton1);
            _nonfictionButtonText1 = InitializeText(NonfictionButtonTextString1, FontSize, _nonfictionButton1);
            if (DataSet > 2)
            {
                _fictionButton2.ButtonHighlight = InitializeGraphic("FNF_icon_fiction_frog_hi");
                _fictionButton2.ButtonHighlight.ChangeParentTo(_fictionButton2, false);
                _nonfictionButton2.ButtonHighlight = InitializeGraphic("FNF_icon_nonfiction_frog_hi");
                _nonfictionButton2.ButtonHighlight.ChangeParentTo(_nonfictionButton2, false);
                _fictionButtonText2 = InitializeText(FictionButtonTextString2, FontSize, _fictionButton2);
                _nonfictionButtonText2 = InitializeText(NonfictionButtonTextString2, FontSize, _nonfictionButton2);
            }
            if (DataSet > 4)
            {
                _fictionButton3.ButtonHighlight = InitializeGraphic("FNF_icon_fiction_drawing_hi");
                _fictionButton3.ButtonHighlight.ChangeParentTo(_fictionButton3, false);
                _nonfictionButton3.ButtonHighlight = InitializeGraphic("FNF_icon_nonfiction_camera_hi");
                _nonfictionButton3.ButtonHighlight.ChangeParentTo(_nonfictionButton3, false);
                _fictionButtonText3 = InitializeText(FictionButtonTextString3, FontSize, _fictionButton3);
                _nonfictionButtonText3 = InitializeText(NonfictionButtonTextString3, FontSize, _nonfictionButton3);
            }
        }

        private void InitializeScene()
        {
            // Creates the art, drop zones, plaques, buttons and audio that live for the whole
            // activity. Button pairs 2 and 3 and their clips are created only when DataSet exceeds
            // 2 and 4.
            _background = InitializeGraphic("FNF_bg");
            _cartLeft = InitializeGraphic("FNF_cart_left");
            _cartLeft.GraySprite = InitializeGraphic("FNF_cart_left_gray");
            _cartRight = InitializeGraphic("FNF_cart_right");
            _cartRight.GraySprite = InitializeGraphic("FNF_cart_right_gray");
            _leftCartBox = InitializeRectangleSprite(_leftRec);
            _rightCartBox = InitializeRectangleSprite(_rightRec);
            _fictionLabel = InitializeGraphic("FNF_cart_plaque_F");
            _nonfictionLabel = InitializeGraphic("FNF_cart_plaque_NF");
            _fictionLabel.GraySprite = InitializeGraphic("FNF_cart_plaque_F_gray");
            _nonfictionLabel.GraySprite = InitializeGraphic("FNF_cart_plaque_NF_gray");
            _fictionLabel.HighlightSprite = InitializeGraphic("FNF_cart_plaque_F_hi");
            _nonfictionLabel.HighlightSprite = InitializeGraphic("FNF_cart_plaque_NF_hi");
            _fictionButton1 = InitializeButtonSprite("FNF_icon_fictionbook", null, "FNF_icon_fictionbook");
            _nonfictionButton1 = InitializeButtonSprite("FNF_icon_nonfiction_book", null, "FNF_icon_nonfiction_book");
            if (DataSet > 2)
            {
                _fictionButton2 = InitializeButtonSprite("FNF_icon_fiction_frog", null, "FNF_icon_fiction_frog");
                _nonfictionButton2 = InitializeButtonSprite("FNF_icon_nonfiction_frog", null, "FNF_icon_nonfiction_frog");
                _instruct17 = InitializeAudio("instruction17");
                _instruct18 = InitializeAudio("instruction18");
            }
            if (DataSet > 4)
            {
                _fictionButton3 = InitializeButtonSprite("FNF_icon_fiction_drawing", null, "FNF_icon_fiction_drawing");
                _nonfictionButton3 = InitializeButtonSprite("FNF_icon_nonfiction_camera", null, "FNF_icon_nonfiction_camera");
                _instruct19 = InitializeAudio("instruction19");
                _instruct20 = InitializeAudio("instruction20");
            }
            _splashImage = InitializeGraphic("splash");
            // The word counts and the book list are created here, before StartingBook_State first
            // appends a book.
            _wordIndex = new Dictionary<string, int>();
            _activityBooks = new List<FictionNonFictionActivityBook>();
            _correctSfx = InitializeAudio("correctsfx", AudioType.Sfx);
            _incorrectSfx = InitializeAudio("incorrectsfx", AudioType.Sfx);
            _instruct1 = InitializeAudio("instruction1", AudioType.Instruction);
            _instruct2 = InitializeAudio("instruction2");
            _instruct3 = InitializeAudio("instruction3");
            _instruct4 = InitializeAudio("instruction4");
            _instruct5 = InitializeAudio("instruction5");
            _instruct6 = InitializeAudio("instruction6");
            _instruct7 = InitializeAudio("instruction7");
            _instruct8 = InitializeAudio("instruction8", AudioType.Instruction);
            _instruct9 = InitializeAudio("instruction9", AudioType.Instruction);
            _instruct10 = InitializeAudio("instruction10", AudioType.Instruction);
            _instruct11 = InitializeAudio("instruction11");
            _instruct12 = InitializeAudio("instruction12");
            _instruct13 = InitializeAudio("instruction13", AudioType.Instruction);
            _instruct14 = InitializeAudio("instruction14", AudioType.Instruction);
            _instruct15 = InitializeAudio("instruction15");
            _instruct16 = InitializeAudio("instruction16");
            _instruct21 = InitializeAudio("instruction21", AudioType.Instruction);
            _timeoutAudio = InitializeAudio("timeoutaudio");
        }

        #endregion Private methods

        /// <summary>
        /// Class of the book object.
        /// </summary>
        public class FictionNonFictionActivityBook : IDisposable
        {
            /// <summary>
            /// From the outer call, _bookInside holds the "bookInside" image, _bookCover holds the
            /// "bookCover" image, and _book holds the "FNF_book" cover art.
            /// </summary>
            private readonly IGraphic _bookInside;
            private readonly IGraphic _bookCover;
            private readonly IGraphic _book;
            private readonly IGraphic _bookHighlight;
            private readonly List<IGraphic> _bookAnimation;

            /// <summary>
            /// Page positions are relative to the last opening frame, which parents both texts. The
            /// small variants are used after ResizeSmall.
            /// </summary>
            private readonly QuaviTix.Point _page1Location = new QuaviTix.Point(67, 232);
            private readonly QuaviTix.Point _page2Location = new QuaviTix.Point(330, 232);
            private readonly QuaviTix.Point _bookInsideLocation = new QuaviTix.Point(67, 25);
            private readonly QuaviTix.Point _bookCoverLocation = new QuaviTix.Point(35, 15);
            private readonly QuaviTix.Point _bookCoverLocationSmall = new QuaviTix.Point(88, 91.5);
            private readonly QuaviTix.Point _bookLocationSmall = new QuaviTix.Point(75, 85);
            /// <summary>
            /// The same centre point as the outer class's _bookLocation. The closed hit box returns
            /// here.
            /// </summary>
            private readonly QuaviTix.Point _bookLocation = new QuaviTix.Point(400, 150);
            /// <summary>
            /// While the book is open, the hit box sits at (215, 150) and grows to cover the open
            /// spread.
            /// </summary>
            private readonly QuaviTix.Point _openBookLocation = new QuaviTix.Point(215, 150);
            private readonly QuaviTix.Point _bookHighlightLocation = new QuaviTix.Point(-25, -20);
            private readonly QuaviTix.Point _bookHighlightSmallLocation = new QuaviTix.Point(65, 78);
            /// <summary>
            /// One offset per opening frame. Later frames shift further left (-30, -98, -190) as
            /// the spread widens, so the open book stays in place.
            /// </summary>
            private readonly QuaviTix.Point[] _animationFrameLocations = { new QuaviTix.Point(0, -5),
                new QuaviTix.Point(0, -5), new QuaviTix.Point(-30, -5), new QuaviTix.Point(-98, -5),
                new QuaviTix.Point(-190, -5) };

            /// <summary>
            /// Wrap width for each page text. SetUpBook applies it with WordWrap on.
            /// </summary>
            private const int PageTextWidth = 205;
            private const int OpenBookWidth = 590;
            private const int OpenBookHeight = 335;

            public IText Page1 { get; private set; }
            public IText Page2 { get; private set; }
            public bool FictionBook { get; private set; }
            public bool IsSmall { get; private set; }
            /// <summary>
            /// ObjectToClick receives the press events and Rectangle holds the visible pieces.
            /// Moves must update both, as MoveTo does.
            /// </summary>
            public IRectangleSprite ObjectToClick { get; private set; }
            public IRectangleSprite Rectangle { get; set; }

            public FictionNonFictionActivityBook(bool isFictionBook, IGraphic cover, IGraphic insidePages,
                IGraphic book, IGraphic bookhighlight, List<IGraphic> animations, IRectangleSprite objectToClick,
                IRectangleSprite rectangle, IText page1, IText page2)
            {
                FictionBook = isFictionBook;
                Rectangle = rectangle;
                // The container itself is transparent and placed on layer 1. The frames are placed
                // at 2 so they draw above it.
                Rectangle.Opacity = 0;
                Rectangle.ZIndex = 1;
                _bookAnimation = animations;
                _book = book;
                _bookHighlight = bookhighlight;
                _bookHighlight.Opacity = 100;
                _bookCover = cover;
                _bookInside = insidePages;
                ObjectToClick = objectToClick;
                Page1 = page1;
                Page1.Location = _page1Location;
                Page2 = page2;
                Page2.Location = _page2Location;
                foreach (var animation in _bookAnimation)
                {
                    // Every frame starts hidden and parented to the container. OpenBook reveals
                    // one frame at a time.
                    animation.ChangeParentTo(Rectangle, false);
                    animation.Visible = false;
                    animation.ZIndex = 2;
                }
            }

            /// <summary>
            /// Must run after construction and before the book is shown. It needs at least two
            /// frames, because frame 0 copies its size from frame 1.
            /// </summary>
            public void SetUpBook()
            {
                Page1.WordWrap = true;
                Page1.Width = PageTextWidth;
                Page2.WordWrap = true;
                Page2.Width = PageTextWidth;
                // The container takes the size of the _book graphic and is centred on one axis by
                // CenterRegPoint.
                Rectangle.Width = _book.Width;
                Rectangle.Height = _book.Height;
                Rectangle.CenterRegPoint(false, true, false);
                foreach (var child in Rectangle.Children)
                {
                    // Resetting each child's registration point to the origin makes the child
                    // Locations below offsets from the container's top-left corner.
                    child.RegPoint = QuaviTix.Point.Origin;
                }
                for (var i = 0; i < _bookAnimation.Count; i++)
                {
                    _bookAnimation[i].Location = _animationFrameLocations[i];
                }
                // The first opening frame is sized to the second frame so the first step of the
                // animation does not jump in size.
                _bookAnimation[0].Width = _bookAnimation[1].Width;
                _bookAnimation[0].Height = _bookAnimation[1].Height;
                _bookCover.RegPoint = QuaviTix.Point.Origin;
                _bookInside.RegPoint = QuaviTix.Point.Origin;
                _bookInside.Location = _bookInsideLocation;
                _book.Location = QuaviTix.Point.Origin;
                _bookHighlight.Location = _bookHighlightLocation;
                _bookHighlight.Visible = false;
                _bookCover.Location = _bookCoverLocation;
                ObjectToClick.CenterRegPoint(false, true, false);
                ObjectToClick.Location = _bookLocation;
                Page1.RegPoint = QuaviTix.Point.Origin;
                Page2.RegPoint = QuaviTix.Point.Origin;
            }

            /// <summary>
            /// Returns both move events so a caller can wait until the container and the hit box
            /// have both arrived.
            /// </summary>
            public WaitEvent[] MoveTo(QuaviTix.Point position, int time)
            {
                return new WaitEvent[] 
                {
                    Rectangle.MoveTo(position, time, EaseType.LinearInOut),
                    ObjectToClick.MoveTo(position, time, EaseType.LinearInOut),
                };
            }

            public void HighlightBook()
            {
                // The glow layer is reused for the title highlight, the tutorial, the reward and
                // the idle blink.
                _bookHighlight.Visible = true;
            }

            public void UnHighlightBook()
            {
                _bookHighlight.Visible = false;
            }

            public void GrayBook()
            {
                _book.Gray();
                _bookCover.Gray();
            }

            public void UngrayBook()
            {
                _book.Ungray();
                _bookCover.Ungray();
            }

            public void StartFlashing()
            {
                // Blinking is applied to the glow layer. StopFlashing also hides it afterwards.
                _bookHighlight.StartBlinking();
            }

            public void StopFlashing()
            {
                _bookHighlight.StopBlinking();
                _bookHighlight.Visible = false;
            }

            public void Opacity(float opacity)
            {
                // Only the two closed-book images change. Frames, pages and highlight keep their
                // own visibility.
                _book.Opacity = opacity;
                _bookCover.Opacity = opacity;
            }

            /// <summary>
            /// Shows frame index and hides the one before it. The hit area covers the whole open
            /// spread: 590x335 at (215, 150).
            /// </summary>
            public void OpenBook(int index)
            {
                // The index must be below AnimationLength. Callers step it by one, so hiding only
                // the previous frame leaves exactly one frame visible.
                if (index > 0)
                {
                    _bookAnimation[index - 1].Visible = false;
                }
                _bookAnimation[index].Visible = true;
                ObjectToClick.Location = _openBookLocation;
                ObjectToClick.Width = OpenBookWidth;
                ObjectToClick.Height = OpenBookHeight;
            }

            /// <summary>
            /// The reverse of OpenBook. The hit area goes back to the 210x255 closed size at the
            /// centre.
            /// </summary>
            public void CloseBook(int index)
            {
                // Hides the current frame and shows the one before it. At index 0 no frame is left
                // visible, so the closed cover shows.
                _bookAnimation[index].Visible = false;
                if (index > 0)
                {
                    _bookAnimation[index - 1].Visible = true;
                }
                ObjectToClick.Width = BookRectangleWidth;
                ObjectToClick.Height = BookRectangleHeight;
                ObjectToClick.Location = _bookLocation;
            }

            /// <summary>
            /// Scales the hit box and three graphics by the factor and moves them to their small
            /// positions. The hit box is then recentred so drags keep it under the pointer.
            /// </summary>
            public void ResizeSmall(double scaleFactor)
            {
                ObjectToClick.Resize(scaleFactor);
                _book.Resize(scaleFactor);
                _bookHighlight.Resize(scaleFactor);
                _bookCover.Resize(scaleFactor);
                _bookCover.Location = _bookCoverLocationSmall;
                _book.Location = _bookLocationSmall;
                _bookHighlight.Location = _bookHighlightSmallLocation;
                ObjectToClick.CenterRegPoint(false, true, false);
                IsSmall = true;
            }

            /// <summary>
            /// Resizes the hit box by setting its width and height directly, not by scaling, so it
            /// returns to exactly 210x255.
            /// </summary>
            public void ResizeBig(double scaleFactor)
            {
                ObjectToClick.Width = BookRectangleWidth;
                ObjectToClick.Height = BookRectangleHeight;
                // The graphics are resized by the factor and moved back to their full-size
                // positions. IsSmall is cleared so the next drag or correct drop shrinks again.
                _book.Resize(scaleFactor);
                _bookHighlight.Resize(scaleFactor);
                _bookCover.Resize(scaleFactor);
                _bookCover.Location = _bookCoverLocation;
                _book.Location = QuaviTix.Point.Origin;
                _bookHighlight.Location = _bookHighlightLocation;
                ObjectToClick.CenterRegPoint(false, true, false);
                IsSmall = false;
            }

            public int AnimationLength
            {
                // Bounds the opening and closing loops in the outer states.
                get { return _bookAnimation.Count; }
            }

            public QuaviTix.Point Location
            {
                // Write-only and moves only the container. The hit box must be placed separately.
                set { SetLocation(value); }
            }

            private void SetLocation(QuaviTix.Point value)
            {
                Rectangle.Location = value;
            }

            /// <summary>
            /// Frees the pieces that are needed only while sorting. The cover, book image and
            /// Rectangle stay in the cart until Dispose.
            /// </summary>
            public void DisposeInternals()
            {
                _bookHighlight.Dispose();
                _bookInside.Dispose();
                ObjectToClick.Dispose();
                Page1.Dispose();
                Page2.Dispose();
                foreach (var animation in _bookAnimation)
                {
                    animation.Dispose();
                }
            }

            #region IDisposable

            /// <summary>
            /// Frees what remains after DisposeInternals: the cover image, the book art and the
            /// container.
            /// </summary>
            public void Dispose()
            {
                _bookCover.Dispose();
                _book.Dispose();
                Rectangle.Dispose();
            }

            #endregion IDisposable
        }
    }
}
