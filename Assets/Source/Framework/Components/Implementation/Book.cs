/*
 * Displays a reading book, a cover plus numbered pages, built from a per-dataset JSON file and
 * from several media sets merged into one. Construction starts the media lookups. Update then runs
 * a staged pipeline that creates pages, page turn indicators and the glossary, lays out the
 * indicators and opens the book. Navigation asks CanTurnToNextPage, CanTurnToPreviousPage or
 * CanTurnToPage for a status. A valid status leads to _TurnToPage, which creates the target page
 * if it is missing, starts the flip animation and moves CurrentPage, and each CurrentPage change
 * refreshes which indicators show.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Imagine.Activities;
using Imagine.Activities.RequestsAndResponses.History;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using QuaviTix.Tasks;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using ModestTree;
using System.Collections.Generic;

namespace Assets.Source.Framework.Components.Implementation
{
  /// <summary>
  /// Every piece of the book shares one parent, BookContainer, so the whole book's position, size,
  /// visibility and z-index are read and written through it. Pages live in _pages, keyed by page
  /// number. Indicator wrappers live in _bookItems, keyed by the indicator strings. Enable,
  /// Disable, Scale, ScaleTo and Dispose each walk both collections.
  /// </summary>
  public class Book : ComponentBase, IBook, IDownloadable
  {
    /// <summary>
    /// Page numbers run from 0 for the cover to PageCount for the last page, while _bookData.Pages
    /// is zero-based, so page n reads its data from index n - 1. For example, page 1 reads index 0,
    /// and page 10 of a ten-page book reads index 9.
    /// </summary>
    private const int Cover = 0;
    private const int FirstPage = 1;

    /// <summary>
    /// Keys into _bookItems, one per indicator item. Each style except FingerSwipe has a forward
    /// key and a back key, Curl adds a forward mask and a back mask, and FingerSwipe has one key
    /// shared by both directions. That makes eleven keys, and ChangePageTurnIndicators,
    /// DownloadPageTurnIndicators and Layout each handle all of them.
    /// </summary>
    protected const string ForwardButtonPageTurnString = "forwardButtonTurn";
    protected const string BackButtonPageTurnString = "backButtonTurn";
    protected const string ForwardCurlPageTurnString = "forwardCurlTurn";
    protected const string BackCurlPageTurnString = "backCurlTurn";
    protected const string ForwardCurlMaskPageTurnString = "forwardCurlMaskTurn";
    protected const string BackCurlMaskPageTurnString = "backCurlMaskTurn";
    protected const string ForwardArrowPageTurnString = "forwardArrowTurn";
    protected const string BackArrowPageTurnString = "backArrowTurn";
    protected const string ForwardRectanglePageTurnString = "forwardRectangleTurn";
    protected const string BackRectanglePageTurnString = "backRectangleTurn";
    protected const string FingerSwipePageTurnString = "fingerSwipeTurn";

    /// <summary>
    /// Media names looked up in the merged _mediaSet when DownloadPageTurnIndicators creates the
    /// graphics, so they must be found in one of the sets that LoadBookMedia requests.
    /// </summary>
    private const string ForwardCurlGraphic = "page_curl";
    private const string ForwardCurlMaskGraphic = "page_curl_mask";
    private const string BackCurlGraphic = "page_curl_back";
    private const string BackCurlMaskGraphic = "page_curl_back_mask";

    private const string ForwardButtonGraphic = "corner_highlight";
    private const string BackButtonGraphic = "corner_highlight_back";

    private const string ForwardArrowGraphic = "arrow_forward";
    private const string BackArrowGraphic = "arrow_back";

    private const string FingerSwipeGraphic = "finger_swipe";

    /// <summary>
    /// ArrowBuffer is the distance in layout units from each side edge to an arrow's position.
    /// PageTurnRectSize is the side of the square rectangle indicators, which are created as 50 by
    /// 50 at the origin before Layout moves them.
    /// </summary>
    private const int ArrowBuffer = 40;
    private const int PageTurnRectSize = 50;

    /// <summary>
    /// Stays null unless glossary words were enabled while media loaded and Update has reached its
    /// glossary stage. Members that use it check _enableGlossaryWords or null first.
    /// </summary>
    protected IGlossaryComponent _glossaryComponent;
    /// <summary>
    /// Null until the first media lookup finishes. UpdateMediaSet then keeps that set and adds
    /// every later set's records to it. Pages, indicator graphics and the glossary all receive this
    /// one object, and Update creates them only after it has seen every lookup finish.
    /// </summary>
    private IMediaSet _mediaSet;

    private readonly IMediaSetFactory _mediaSetFactory;
    private readonly IGraphicFactory _graphicFactory;
    private readonly ISelectableTextFactory _selectableTextFactory;
    private readonly IAudioFactory _audioFactory;
    private readonly IAudioManager _audioManager;
    private readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
    private readonly IGlossaryComponentFactory _glossaryComponentFactory;
    private readonly IPageTurnAction _pageTurnAction;
    private readonly IRectangleFactory _rectangleFactory;
    private readonly ITextFactory _textFactory;
    /// <summary>
    /// Read only in LoadBookMedia, where any segment other than FullySupported also loads the
    /// listen media.
    /// </summary>
    private readonly BookSegment _bookSegment;
    private readonly ILogger _logger;
    private readonly GameObjectBase _gameObject;

    /// <summary>
    /// Wait events for the pages Update creates and for the indicator graphics, and IsDownloaded
    /// requires all of them to be finished. Pages that _TurnToPage creates on demand are not added
    /// here, so their downloads do not hold back IsDownloaded.
    /// </summary>
    private readonly List<DownloadWaitEvent> _pageLoadWaitEvents = new List<DownloadWaitEvent>();
    private readonly List<DownloadWaitEvent> _pageTurnIndicatorWaitEvents = new List<DownloadWaitEvent>();

    /// <summary>
    /// Loaded once in the constructor from the dataset's JSON file. PageCount, the name and
    /// location properties, the glossary and every page's data come from it.
    /// </summary>
    protected readonly BookData _bookData;
    protected readonly IRectangleSprite BookContainer;
    protected double _scale = 1.0;
    protected Dictionary<string, BookItem> _bookItems = new Dictionary<string, BookItem>();
    /// <summary>
    /// Passed to each non-cover page when it is built. The cover page does not receive it.
    /// </summary>
    private readonly bool _displayPageNumbers;
    /// <summary>
    /// Follows the pages' AudioStarted and AudioStopped events and is handed to the flip animation
    /// on each turn.
    /// </summary>
    private bool _isPlayingPageAudio;
    /// <summary>
    /// Set once OpenBook has run in Update. After that, Update returns at once unless a relayout is
    /// pending.
    /// </summary>
    private bool _bookCreated;
    /// <summary>
    /// Set by DownloadPageTurnIndicators and cleared by Layout. Once the book is created, it is the
    /// only thing that lets Update run its stages again.
    /// </summary>
    private bool _isLayoutNeeded;
    private bool _downloadingMediaSets;
    /// <summary>
    /// One wait event per requested media set, assigned by DownloadMediaSets in the constructor.
    /// IsDownloaded is false while this is null.
    /// </summary>
    private WaitEvent[] _mediaWaitEvents;
    private WaitEvent _createGlossaryWaitEvent;
    /// <summary>
    /// Stored by CreateBook, and a second call replaces it.
    /// </summary>
    private CreateBookWaitEvent _createBookWaitEvent;
    /// <summary>
    /// Both flags are set only in LoadBookMedia, during construction, and are never cleared
    /// afterward.
    /// </summary>
    private bool _enableGlossaryWords;
    private bool _enableTargetWords;
    private int _currentPage;
    /// <summary>
    /// An empty array means no limit. Otherwise LimitToPages stores the requested pages with
    /// duplicates removed, sorted, and each in 0..PageCount. Navigation, HighestAvailablePage and
    /// LowestAvailablePage all consult it.
    /// </summary>
    private int[] _limitToPages = new int[0];

    /// <summary>
    /// Filled by DownloadPage. Key 0 exists once the cover has been created. Keys 1..PageCount are
    /// created all at once when WithFreedomOfNextPage is set, and otherwise one at a time as
    /// _TurnToPage needs them.
    /// </summary>
    protected Dictionary<int, IPage> _pages;

    /// <summary>
    /// Raw indicator sprites. DownloadPageTurnIndicators recreates them, and Layout positions them
    /// and wraps them into _bookItems entries, which is how the rest of the class reaches them.
    /// </summary>
    private IGraphic _backButtonPageTurnIndicatorGraphic;
    private IGraphic _forwardButtonPageTurnIndicatorGraphic;
    private IGraphic _backCurlPageTurnIndicatorGraphic;
    private IGraphic _forwardCurlPageTurnIndicatorGraphic;
    private IGraphic _backCurlMaskPageTurnIndicatorGraphic;
    private IGraphic _forwardCurlMaskPageTurnIndicatorGraphic;
    private IGraphic _backArrowPageTurnIndicatorGraphic;
    private IGraphic _forwardArrowPageTurnIndicatorGraphic;
    private IRectangleSprite _backRectanglePageTurnIndicatorRect;
    private IRectangleSprite _forwardRectanglePageTurnIndicatorRect;
    private IGraphic _fingerSwipePageTurnIndicatorGraphic;

    /// <summary>
    /// Stage flags for Update. A creating flag is set when the previous stage finishes, and its
    /// stage turns it into the matching downloading flag in the same pass. A downloading flag stays
    /// set while its wait events are unfinished.
    /// </summary>
    private bool _creatingPageTurnIndicators;
    private bool _downloadingPageTurnIndicators;
    private bool _creatingPages;
    private bool _downloadingPages;
    private bool _creatingGlossary;
    private bool _downloadingGlossary;

    /// <summary>
    /// The defaults are both directions and the rectangle style, until
    /// SetAvailablePageTurnIndicators or ChangePageTurnIndicators changes them.
    /// </summary>
    private PageTurnDirections _pageTurnDirections = PageTurnDirections.Forward | PageTurnDirections.Back;
    private PageTurnIndicatorType _pageTurnIndicatorType = PageTurnIndicatorType.Rectangle;

    //--------------------- Page Observer ---------------------------//
    private EventHandler<PageTurnedEventArgs> _pageTurning;

    /// <summary>
    /// Raised with the book as sender when the flip animation reports a turn starting. The book
    /// subscribes to it itself in the constructor, so indicator visibility follows the selected
    /// page of the turn.
    /// </summary>
    public event EventHandler<PageTurnedEventArgs> PageTurning
    {
      add { _pageTurning += value; }
      remove { _pageTurning -= value; }
    }

    private EventHandler<PageTurnedEventArgs> _pageTurned;

    /// <summary>
    /// Raised with the book as sender when the flip animation reports a finished turn. _TurnToPage
    /// also raises it when asked to turn to the page the book is already on.
    /// </summary>
    public event EventHandler<PageTurnedEventArgs> PageTurned
    {
      add { _pageTurned += value; }
      remove { _pageTurned -= value; }
    }

    private EventHandler<ChoicePressEventArgs> _textPressed;

    /// <summary>
    /// Raised with the book as sender for a text press on any page, before the book handles target
    /// words or the glossary.
    /// </summary>
    public event EventHandler<ChoicePressEventArgs> TextPressed
    {
      add { _textPressed += value; }
      remove { _textPressed -= value; }
    }

    /// <summary>
    /// Guards the body of Update. No other member shown takes this lock.
    /// </summary>
    private readonly object _lockObject = new object();

    /// <summary>
    /// The order in the body matters. Dependencies and the flip animation come first, then
    /// CurrentPage, then the book data, the page dictionary and the container. The media lookups
    /// come last because they read the book data and BookOperations.
    /// </summary>
    public Book(int dataset, GameObjectBase gameObject, ILogger logger, IDynamicDataProvider dynamicDataProvider, 
      IMediaSetFactory mediaSetFactory, IGraphicFactory graphicFactory, ISelectableTextFactory selectableTextFactory, 
      IAudioFactory audioFactory, IAudioManager audioManager, IAudioSyncHighlighterFactory audioSyncHighlighterFactory, 
      IGlossaryComponentFactory glossaryComponentFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory, IDateTime dateTime, 
      BookOperations bookOperations, PageVisibilityOptions pageVisibilityOptions, BookSegment bookSegment, bool displayPageNumbers = true) 
      : base(gameObject)
    {
      BookOperations = bookOperations;
      PageVisibilityOptions = pageVisibilityOptions;
      _gameObject = gameObject;
      _logger = logger;
      _bookSegment = bookSegment;
      _mediaSetFactory = mediaSetFactory;
      _graphicFactory = graphicFactory;
      _selectableTextFactory = selectableTextFactory;
      _audioFactory = audioFactory;
      _audioManager = audioManager;
      _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
      _glossaryComponentFactory = glossaryComponentFactory;
      _rectangleFactory = rectangleFactory;
      _textFactory = textFactory;

      // The flip animation is created here rather than injected, and its PageTurned and
      // PageTurning events are forwarded as the book's own.
      _pageTurnAction = new PageTurnActionFlip(_gameObject, dateTime, audioManager);
     
      _pageTurnAction.PageTurned += PageTurnActionPageTurned;
      _pageTurnAction.PageTurning += PageTurnActionOnPageTurning;

      // The book listens to its own PageTurning event so indicator visibility is refreshed for the
      // destination page while a turn is under way.
      PageTurning += OnPageTurning;

      _displayPageNumbers = displayPageNumbers;

      // Page turning starts enabled. Each CanTurnTo check returns PageTurningDisabled while it is
      // false.
      PageTurnEnabled = true;
      // The starting page is the cover when the cover is visible, and page 1 otherwise. Setting it
      // also triggers an indicator refresh, but that refresh has no effect before the download is
      // done.
      CurrentPage = (PageVisibilityOptions & PageVisibilityOptions.Cover) == PageVisibilityOptions.Cover 
        ? Cover 
        : FirstPage;

      // For example, dataset 3 gives "BookDynamicData/Books/DecodableBooksDS3.json".
      string filePath = string.Format("BookDynamicData/Books/DecodableBooksDS{0}.json", dataset);

      // Loaded synchronously and before DownloadMediaSets, because the media lookups need
      // BookNumber and IsReadable.
      _bookData = dynamicDataProvider.LoadJsonFile<BookData>(filePath);

      _pages = new Dictionary<int, IPage>();
      // A full-screen rectangle with no parent. Pages, indicators and the glossary are all created
      // as its children.
      BookContainer = rectangleFactory.Create(Rect.FullScreen, null);

      // Media loading starts during construction, and Update drives the rest of the setup.
      DownloadMediaSets();
    }

    /// <summary>
    /// The setter is private, so only the constructor, navigation and LimitToPages move it, and
    /// each assignment reruns ShowValidPageTurnIndicatorsForPage. Setting it does not show or hide
    /// any page.
    /// </summary>
    public int CurrentPage
    {
      get
      {
        return _currentPage;
      }
      private set
      {
        _currentPage = value;
        ShowValidPageTurnIndicatorsForPage(_currentPage);
      }
    }

    /// <summary>
    /// These pass straight through to _bookData, so they reflect the loaded JSON.
    /// </summary>
    public string Name
    {
      get { return _bookData.BookName; }
    }
    public int Number
    {
      get { return _bookData.BookNumber; }
    }
    public int LessonNumber
    {
      get { return _bookData.LessonNumber; }
    }
    public int MidStartPage
    {
      get { return _bookData.MidStartPage; }
    }
    public int EndStartPage
    {
      get { return _bookData.EndStartPage; }
    }
    public List<string> StretchWords
    {
      get { return _bookData.StretchWords; }
    }
    public List<string> SightWords
    {
      get { return _bookData.SightWords; }
    }

    public Point TitleLoc
    {
      get { return _bookData.TitleLoc; }
    }

    public Point AuthorLoc
    {
      get { return _bookData.AuthorLoc; }
    }

    public Point IllustratorLoc
    {
      get { return _bookData.IllustratorLoc; }
    }

    public PageTurnAnimationType PageTurnAnimation { get; set; }
    protected IPageTurnIndicator BackPageTurnIndicator
    {
      get
      {
        string indicatorKey;

        // Each listed style has its own back key. FingerSwipe has one shared item, which is
        // reached through FingerSwipePageTurnIndicator instead.
        switch (PageTurnIndicatorType)
        {
          case PageTurnIndicatorType.Button:
            indicatorKey = BackButtonPageTurnString;
            break;
          case PageTurnIndicatorType.Curl:
            indicatorKey = BackCurlPageTurnString;
            break;
          case PageTurnIndicatorType.Arrow:
            indicatorKey = BackArrowPageTurnString;
            break;
          case PageTurnIndicatorType.Rectangle:
            indicatorKey = BackRectanglePageTurnString;
            break;
          default:
            return null;
        }

        // Throws KeyNotFoundException until Layout has registered the indicators. FingerSwipe
        // yields null.
        return _bookItems[indicatorKey] as IPageTurnIndicator;
      }
    }
    protected IPageTurnIndicator ForwardPageTurnIndicator
    {
      get
      {
        string indicatorKey;

        // This is the same mapping as BackPageTurnIndicator, using the forward keys.
        switch (PageTurnIndicatorType)
        {
          case PageTurnIndicatorType.Button:
            indicatorKey = ForwardButtonPageTurnString;
            break;
          case PageTurnIndicatorType.Curl:
            indicatorKey = ForwardCurlPageTurnString;
            break;
          case PageTurnIndicatorType.Arrow:
            indicatorKey = ForwardArrowPageTurnString;
            break;
          case PageTurnIndicatorType.Rectangle:
            indicatorKey = ForwardRectanglePageTurnString;
            break;
          default:
            return null;
        }

        return _bookItems[indicatorKey] as IPageTurnIndicator;
      }
    }
    protected IPageTurnIndicator FingerSwipePageTurnIndicator
    {
      get
      {
        // Read only while the style is FingerSwipe. It throws KeyNotFoundException until Layout
        // has registered the item.
        return _bookItems[FingerSwipePageTurnString] as IPageTurnIndicator;  
      }
    }

    /// <summary>
    /// Setting this only stores the value. SetAvailablePageTurnIndicators stores it and refreshes
    /// the indicators, while a direct set takes effect at the next refresh.
    /// </summary>
    public PageTurnDirections PageTurnDirections
    {
      get
      {
        return _pageTurnDirections;
      }
      set
      {
        _pageTurnDirections = value;
      }
    }
    /// <summary>
    /// Changed only through ChangePageTurnIndicators, which also switches the items' visibility to
    /// match.
    /// </summary>
    public PageTurnIndicatorType PageTurnIndicatorType
    {
      get
      {
        return _pageTurnIndicatorType;
      }
      private set
      {
        _pageTurnIndicatorType = value;
      }
    }
    /// <summary>
    /// Fixed at construction. Its flags decide whether the cover exists, whether all pages are
    /// created up front, which turns are allowed, and whether pages are available at all.
    /// </summary>
    public PageVisibilityOptions PageVisibilityOptions { get; private set; }
    /// <summary>
    /// LoadBookMedia reads this during construction, so a later change does not alter which media
    /// sets load. DownloadPage still reads it when it builds the cover.
    /// </summary>
    public BookOperations BookOperations { get; set; }

    public IGlossaryComponent GlossaryComponent
    {
      get
      {
        return _glossaryComponent;
      }
    }

    public ISprite BookSprite
    {
      get { return BookContainer; }
    }
    /// <summary>
    /// Counts the data pages only, not the cover, so it is also the highest page number. A ten-page
    /// book has pages 0 to 10.
    /// </summary>
    public int PageCount
    {
      get { return _bookData.Pages.Count; }
    }
    /// <summary>
    /// Checked by CanTurnToNextPage, CanTurnToPreviousPage and CanTurnToPage. It does not hide or
    /// disable the indicators.
    /// </summary>
    public bool PageTurnEnabled { get; set; }

    /// <summary>
    /// Returns -1 until the book is downloaded or when pages are disabled. Otherwise it returns the
    /// highest limited page, or the highest created page when no limit is set.
    /// </summary>
    public int HighestAvailablePage
    {
      // For example, with no limit and ten data pages this is 10, and with limit {2,5} it is 5.
      get
      {
        if (!IsDownloaded)
          return -1;

        if ((PageVisibilityOptions & PageVisibilityOptions.Disabled) == PageVisibilityOptions.Disabled)
          return -1;

        // With no limit, every page counts, including pages that are created on demand later.
        if (_limitToPages.IsEmpty())
          return PageCount;

        return _limitToPages.Max();
      }
    }
    /// <summary>
    /// Returns -1 before the download finishes or when pages are disabled. With no limit it is 0
    /// when the cover is visible and 1 otherwise, and with limit {3,7} it is 3.
    /// </summary>
    public int LowestAvailablePage
    {
      get
      {
        if (!IsDownloaded)
          return -1;

        if ((PageVisibilityOptions & PageVisibilityOptions.Disabled) == PageVisibilityOptions.Disabled)
          return -1;

        if (_limitToPages.IsEmpty())
          return (PageVisibilityOptions & PageVisibilityOptions.Cover) == PageVisibilityOptions.Cover ? Cover : FirstPage;

        return _limitToPages.Min();
      }
    }

    /// <summary>
    /// One above the highest page z-index, so the cover, glossary and indicators draw over every
    /// page.
    /// </summary>
    private int TopZIndex
    {
      get
      {
        // For ten data pages this is 11. Pages get z-indexes 9 down to 0, and the cover, glossary
        // and indicators get 11.
        return _bookData.Pages.Count + 1;
      }
    }

    /// <summary>
    /// Wraps the book in a CreateBookWaitEvent. It starts no work itself, since construction and
    /// Update already do that.
    /// </summary>
    public WaitEvent CreateBook()
    {
      _createBookWaitEvent = new CreateBookWaitEvent(this);
      return _createBookWaitEvent;
    }

    /// <summary>
    /// The glossary is placed above every page and starts hidden but enabled. Showing it disables
    /// the book, and closing it enables the book again.
    /// </summary>
    private void SetUpGlossary()
    {
      // Created only when glossary words are enabled. The component receives the merged media set
      // and is parented to BookContainer.
      if (_enableGlossaryWords)
      {
        _glossaryComponent = _glossaryComponentFactory.Create(_mediaSet,
                                                               new Point(55, 59),
                                                               BookContainer);
        _glossaryComponent.ZIndex = TopZIndex;
        _glossaryComponent.HideGlossary();
        _glossaryComponent.EnableGlossary();
        // The close button hides the glossary and re-enables the book, and display completion
        // disables the book. Together they keep page text and indicators from responding while a
        // definition is showing.
        _glossaryComponent.GlossaryCloseButtonPressed += GlossaryComponentOnGlossaryCloseButtonPressed;
        _glossaryComponent.DisplayCompleted += GlossaryComponentOnDisplayCompleted;
      }
    }

    private void GlossaryComponentOnGlossaryCloseButtonPressed(object sender, PressEventArgs pressEventArgs)
    {
      _glossaryComponent.HideGlossary();
      Enable();
    }

    private void GlossaryComponentOnDisplayCompleted(object sender, EventArgs eventArgs)
    {
      Disable();
    }

    /// <summary>
    /// Returns null when glossary words are off. In that case IsDownloaded does not consider the
    /// glossary at all.
    /// </summary>
    private WaitEvent DownloadGlossary()
    {
      if (_enableGlossaryWords)
        return ((IDownloadable)_glossaryComponent).Download();

      return null;
    }

    /// <summary>
    /// Called for the destination page after every turn and for the current page when the book
    /// opens, so that page must already be in _pages. Nothing happens when glossary words are off
    /// or the component does not exist yet.
    /// </summary>
    public void CreateGlossaryWordsOnPage(int pageNumber)
    {
      if (_enableGlossaryWords)
      {
        if (_glossaryComponent != null)
        {
          // Every glossary entry's word is taken whatever pages the entry lists, so a word becomes
          // selectable on each page that accepts it.
          IEnumerable<string> glossaryWords = _bookData.Glossary.Select(glossaryEntryData => glossaryEntryData.Word);
          var glossaryWordsTuple = new List<Tuple<string, int>>();

          foreach (string glossaryWord in glossaryWords)
          {
            // Counts the regex's word matches in the entry, and that count is the first sort key
            // below.
            MatchCollection wordMatches = glossaryWord.SplitWordsRegEx();
            glossaryWordsTuple.Add(new Tuple<string, int>(glossaryWord, wordMatches.Count));
          }

          // Glossary entries with more words are added first (then in reverse alphabetical order),
          // so a phrase is claimed before any single word inside it.
          var sortedGlossaryWords = glossaryWordsTuple.OrderByDescending(g => g.Item2).ThenByDescending(g => g.Item1);
          foreach (Tuple<string, int> sortedGlossaryWord in sortedGlossaryWords)
          {
            // Only a phrase the page accepted is bolded. A phrase not found on the page is skipped
            // without a warning.
            bool phraseAdded = _pages[pageNumber].AddSelectablePhrase(sortedGlossaryWord.Item1, 1, true, true);
            if (phraseAdded)
            {
              //Bold all instances of the glossary word
              foreach (ITextBox textbox in _pages[pageNumber].TextBoxes.Values)
              {
                // The lowercased text is used only for the warning check below, which looks for
                // the entry as a whole word.
                string text = textbox.GetText().MediaName.ToLower();
                bool wordBolded = textbox.BoldPhrase(sortedGlossaryWord.Item1, 1, -1, true);

                // Warns only when the whole word appears in the box text but bolding it failed.
                if (Regex.IsMatch(text, string.Format("\\b{0}\\b", Regex.Escape(sortedGlossaryWord.Item1))) && !wordBolded)
                {
                  _logger.WarnFormat("CreateGlossaryWordsOnPage: Couldn't bold [{0}]", sortedGlossaryWord.Item1);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Forwards the flip animation's event so subscribers see the book as sender instead of the
    /// animation.
    /// </summary>
    private void PageTurnActionPageTurned(object sender, PageTurnedEventArgs pageTurnedEventArgs)
    {
      _pageTurned.RaiseEvent(this, pageTurnedEventArgs);
    }

    private void PageTurnActionOnPageTurning(object sender, PageTurnedEventArgs pageTurnedEventArgs)
    {
      _pageTurning.RaiseEvent(this, pageTurnedEventArgs);
    }

    /// <summary>
    /// Subscribers hear the press before any glossary handling.
    /// </summary>
    private void PageOnTextPressed(object sender, ChoicePressEventArgs choicePressEventArgs)
    {
      _textPressed.RaiseEvent(this, choicePressEventArgs);

      if (_enableTargetWords)
      {
        // Target-word mode takes precedence over glossary popups. CurrentPage - 1 maps the page
        // number to its data index; the cover and a page without instructions have none.
        FindWordInstructionData findWordInstructionData = CurrentPage > Cover ? _bookData.Pages[CurrentPage - 1].FindWordInstruction.FirstOrDefault() : null;
      }
      else if (_enableGlossaryWords)
      {
        // Only an enabled glossary reacts. The book's own Enable and Disable do not touch the
        // glossary component.
        if (_glossaryComponent.IsEnabled)
        {
          // Looks up the pressed text exactly as the page reports it. When there is no entry for
          // that word on this page, nothing is shown.
          GlossaryEntryData glossaryEntryData = GetGlossaryEntryDataByWord(choicePressEventArgs.ChoicePressed);
          if (glossaryEntryData != null)
          {
            _glossaryComponent.SetAndDisplayGlossaryInfo(glossaryEntryData);
          }
        }
      }
    }

    /// <summary>
    /// Returns the first entry for the word that either has no page list, meaning it applies to
    /// every page, or lists the current page. Returns null when none matches.
    /// </summary>
    public GlossaryEntryData GetGlossaryEntryDataByWord(string word)
    {
      GlossaryEntryData glossaryEntryDataFound = null;
      // Entries are compared by exact, case-sensitive word and visited in data order. For example,
      // entry A lists pages {2,4} and entry B lists none. On page 3, A is skipped and B is
      // returned. On page 2, A is returned because it comes first.
      foreach (GlossaryEntryData glossaryEntryData in _bookData.Glossary.Where(glossaryEntryData => glossaryEntryData.Word == word))
      {
        if (glossaryEntryData.Pages.Count == 0)
        {
          //If there aren't any pages in the data, then we will set it regardless and return it.
          //This means that for ANY page we will display this.
          glossaryEntryDataFound = glossaryEntryData;
          break;
        }

        //If the pages have a value, then we will check to make sure the current page exists in the list.
        //If it exists, we return it; if not, we will continue on.
        if (glossaryEntryData.Pages.Contains(CurrentPage))
        {
          glossaryEntryDataFound = glossaryEntryData;
          break;
        }
      }
      return glossaryEntryDataFound;
    }

    public void HighlightPhrase(int page, int box, string phrase)
    {
      // Ignores the request when the page or box is unknown or the phrase is not in the box text.
      if (!_pages.ContainsKey(page) || !_pages[page].TextBoxes.ContainsKey(box) || !_pages[page].TextBoxes[box].GetText().GetText().Contains(phrase))
        return;

      // The guard uses a case-sensitive substring test, so a phrase that sits inside a longer word
      // still passes it.
      _pages[page].HighlightPhrase(box, phrase, 1, 1, false);
    }

    public void ClearHighlights(int page, int box)
    {
      // Unknown pages or boxes are ignored, as in HighlightPhrase.
      if (!_pages.ContainsKey(page) || !_pages[page].TextBoxes.ContainsKey(box))
        return;

      _pages[page].ClearHighlights(box);
    }

    /// <summary>
    /// Enables every page and indicator item created so far. The glossary component is not touched,
    /// and pages created after this call are not affected by it.
    /// </summary>
    public void Enable()
    {
      foreach (IPage page in _pages.Values)
      {
        page.Enable();
      }
      foreach (BookItem bookItem in _bookItems.Values)
      {
        bookItem.Enable();
      }
    }

    /// <summary>
    /// Disables the same pages and items. The glossary calls this when it finishes displaying, so
    /// the book ignores presses while a definition shows.
    /// </summary>
    public void Disable()
    {
      foreach (IPage page in _pages.Values)
      {
        page.Disable();
      }
      foreach (BookItem bookItem in _bookItems.Values)
      {
        bookItem.Disable();
      }
    }

    /// <summary>
    /// Makes only the chosen style's items visible; for Curl, that includes the masks. Throws
    /// KeyNotFoundException before Layout has filled _bookItems.
    /// </summary>
    public void ChangePageTurnIndicators(PageTurnIndicatorType pageTurnIndicatorType)
    {
      // Every case sets all eleven items, so whatever style was shown before is hidden. For
      // example, switching to Arrow while on the lowest available page shows both arrows here,
      // then the refresh below hides the back arrow.
      switch (pageTurnIndicatorType)
      {
        case PageTurnIndicatorType.Button:
          _bookItems[BackButtonPageTurnString].Visible = true;
          _bookItems[ForwardButtonPageTurnString].Visible = true;

          _bookItems[BackCurlPageTurnString].Visible = false;
          _bookItems[ForwardCurlPageTurnString].Visible = false;

          _bookItems[BackCurlMaskPageTurnString].Visible = false;
          _bookItems[ForwardCurlMaskPageTurnString].Visible = false;

          _bookItems[BackArrowPageTurnString].Visible = false;
          _bookItems[ForwardArrowPageTurnString].Visible = false;

          _bookItems[BackRectanglePageTurnString].Visible = false;
          _bookItems[ForwardRectanglePageTurnString].Visible = false;

          _bookItems[FingerSwipePageTurnString].Visible = false;

          break;
        case PageTurnIndicatorType.Curl:
          _bookItems[BackButtonPageTurnString].Visible = false;
          _bookItems[ForwardButtonPageTurnString].Visible = false;

          _bookItems[BackCurlPageTurnString].Visible = true;
          _bookItems[ForwardCurlPageTurnString].Visible = true;

          _bookItems[BackCurlMaskPageTurnString].Visible = true;
          _bookItems[ForwardCurlMaskPageTurnString].Visible = true;

          _bookItems[BackArrowPageTurnString].Visible = false;
          _bookItems[ForwardArrowPageTurnString].Visible = false;

          _bookItems[BackRectanglePageTurnString].Visible = false;
          _bookItems[ForwardRectanglePageTurnString].Visible = false;

          _bookItems[FingerSwipePageTurnString].Visible = false;

          break;
        case PageTurnIndicatorType.Arrow:
          _bookItems[BackButtonPageTurnString].Visible = false;
          _bookItems[ForwardButtonPageTurnString].Visible = false;

          _bookItems[BackCurlPageTurnString].Visible = false;
          _bookItems[ForwardCurlPageTurnString].Visible = false;

          _bookItems[BackCurlMaskPageTurnString].Visible = false;
          _bookItems[ForwardCurlMaskPageTurnString].Visible = false;

          _bookItems[BackArrowPageTurnString].Visible = true;
          _bookItems[ForwardArrowPageTurnString].Visible = true;

          _bookItems[BackRectanglePageTurnString].Visible = false;
          _bookItems[ForwardRectanglePageTurnString].Visible = false;

          _bookItems[FingerSwipePageTurnString].Visible = false;

          break;
        case PageTurnIndicatorType.Rectangle:
          _bookItems[BackButtonPageTurnString].Visible = false;
          _bookItems[ForwardButtonPageTurnString].Visible = false;

          _bookItems[BackCurlPageTurnString].Visible = false;
          _bookItems[ForwardCurlPageTurnString].Visible = false;

          _bookItems[BackCurlMaskPageTurnString].Visible = false;
          _bookItems[ForwardCurlMaskPageTurnString].Visible = false;

          _bookItems[BackArrowPageTurnString].Visible = false;
          _bookItems[ForwardArrowPageTurnString].Visible = false;

          _bookItems[BackRectanglePageTurnString].Visible = true;
          _bookItems[ForwardRectanglePageTurnString].Visible = true;

          _bookItems[FingerSwipePageTurnString].Visible = false;          

          break;
        case PageTurnIndicatorType.FingerSwipe:
          _bookItems[BackButtonPageTurnString].Visible = false;
          _bookItems[ForwardButtonPageTurnString].Visible = false;

          _bookItems[BackCurlPageTurnString].Visible = false;
          _bookItems[ForwardCurlPageTurnString].Visible = false;

          _bookItems[BackCurlMaskPageTurnString].Visible = false;
          _bookItems[ForwardCurlMaskPageTurnString].Visible = false;

          _bookItems[BackArrowPageTurnString].Visible = false;
          _bookItems[ForwardArrowPageTurnString].Visible = false;

          _bookItems[BackRectanglePageTurnString].Visible = false;  
          _bookItems[ForwardRectanglePageTurnString].Visible = false;  

          _bookItems[FingerSwipePageTurnString].Visible = true;

          break;
      }
      // The style is stored only after the items are switched, and the refresh reads it to choose
      // which indicators to hide or show.
      PageTurnIndicatorType = pageTurnIndicatorType;
      ShowValidPageTurnIndicatorsForPage(CurrentPage);
    }
    /// <summary>
    /// Hides both directions before showing again, so indicators for directions that were removed
    /// do not stay visible.
    /// </summary>
    public void SetAvailablePageTurnIndicators([Optional, DefaultParameterValue(PageTurnDirections.Forward | PageTurnDirections.Back)]PageTurnDirections pageTurnDirections)
    {
      PageTurnDirections = pageTurnDirections;

      // This hides both directions of the current style whatever the new value is, then shows the
      // ones valid for the current page.
      _HidePageTurnIndicators();
      ShowPageTurnIndicators();
    }

    /// <summary>
    /// The direction must be Forward, Back, or both. Any other value, including none, throws.
    /// </summary>
    private void DoPageTurnOperations(PageTurnOperations pageTurnOperations, PageTurnDirections pageTurnDirections)
    {
      // The value is matched as a whole, so Forward | Back is its own case rather than Forward
      // followed by Back.
      switch (pageTurnDirections)
      {
        case PageTurnDirections.Forward | PageTurnDirections.Back:
          switch (pageTurnOperations)
          {
            case PageTurnOperations.Show:
              ForwardPageTurnIndicator.Visible = true;
              BackPageTurnIndicator.Visible = true;
              break;
            case PageTurnOperations.Hide:
              ForwardPageTurnIndicator.Visible = false;
              BackPageTurnIndicator.Visible = false;
              break;
            case PageTurnOperations.StartFlashing:
              ForwardPageTurnIndicator.StartFlashing();
              BackPageTurnIndicator.StartFlashing();
              break;
            case PageTurnOperations.StopFlashing:
              ForwardPageTurnIndicator.StopFlashing();
              BackPageTurnIndicator.StopFlashing();
              break;
            case PageTurnOperations.Highlight:
              ForwardPageTurnIndicator.Highlight();
              BackPageTurnIndicator.Highlight();
              break;
            case PageTurnOperations.Unhighight:
              ForwardPageTurnIndicator.Unhighlight();
              BackPageTurnIndicator.Unhighlight();
              break;
            case PageTurnOperations.Enable:
              ForwardPageTurnIndicator.Enable();
              BackPageTurnIndicator.Enable();
              break;
            case PageTurnOperations.Disable:
              ForwardPageTurnIndicator.Disable();
              BackPageTurnIndicator.Disable();
              break;
          }
          break;
        case PageTurnDirections.Back:
          switch (pageTurnOperations)
          {
            case PageTurnOperations.Show:
              BackPageTurnIndicator.Visible = true;
              break;
            case PageTurnOperations.Hide:
              BackPageTurnIndicator.Visible = false;
              break;
            case PageTurnOperations.StartFlashing:
              BackPageTurnIndicator.StartFlashing();
              break;
            case PageTurnOperations.StopFlashing:
              BackPageTurnIndicator.StopFlashing();
              break;
            case PageTurnOperations.Highlight:
              BackPageTurnIndicator.Highlight();
              break;
            case PageTurnOperations.Unhighight:
              BackPageTurnIndicator.Unhighlight();
              break;
            case PageTurnOperations.Enable:
              BackPageTurnIndicator.Enable();
              break;
            case PageTurnOperations.Disable:
              BackPageTurnIndicator.Disable();
              break;
          }
          break;
        case PageTurnDirections.Forward:
          switch (pageTurnOperations)
          {
            case PageTurnOperations.Show:
              ForwardPageTurnIndicator.Visible = true;
              break;
            case PageTurnOperations.Hide:
              ForwardPageTurnIndicator.Visible = false;
              break;
            case PageTurnOperations.StartFlashing:
              ForwardPageTurnIndicator.StartFlashing();
              break;
            case PageTurnOperations.StopFlashing:
              ForwardPageTurnIndicator.StopFlashing();
              break;
            case PageTurnOperations.Highlight:
              ForwardPageTurnIndicator.Highlight();
              break;
            case PageTurnOperations.Unhighight:
              ForwardPageTurnIndicator.Unhighlight();
              break;
            case PageTurnOperations.Enable:
              ForwardPageTurnIndicator.Enable();
              break;
            case PageTurnOperations.Disable:
              ForwardPageTurnIndicator.Disable();
              break;
          }
          break;
        default:
          throw new ArgumentOutOfRangeException("Unhandled type of PageTurnDirections: " + pageTurnDirections);
      }
    }

    /// <summary>
    /// Curl masks only follow Show and Hide. Flashing, highlighting, enabling and disabling leave
    /// the masks as they are and act on the curls alone.
    /// </summary>
    private void DoPageCurlMaskOperations(PageTurnOperations pageTurnOperations, PageTurnDirections pageTurnDirections)
    {
      switch (pageTurnDirections)
      {
        case PageTurnDirections.Forward | PageTurnDirections.Back:
          switch (pageTurnOperations)
          {
            case PageTurnOperations.Show:
              _bookItems[BackCurlMaskPageTurnString].Visible = true;
              _bookItems[ForwardCurlMaskPageTurnString].Visible = true;
              break;
            case PageTurnOperations.Hide:
              _bookItems[BackCurlMaskPageTurnString].Visible = false;
              _bookItems[ForwardCurlMaskPageTurnString].Visible = false;
              break;
            case PageTurnOperations.StartFlashing:
            case PageTurnOperations.StopFlashing:
            case PageTurnOperations.Highlight:
            case PageTurnOperations.Unhighight:
            case PageTurnOperations.Enable:
            case PageTurnOperations.Disable:
              break;
            default:
              break;
          }
          break;
        case PageTurnDirections.Back:
          switch (pageTurnOperations)
          {
            case PageTurnOperations.Show:
              _bookItems[BackCurlMaskPageTurnString].Visible = true;
              break;
            case PageTurnOperations.Hide:
              _bookItems[BackCurlMaskPageTurnString].Visible = false;
              break;
            case PageTurnOperations.StartFlashing:
            case PageTurnOperations.StopFlashing:
            case PageTurnOperations.Highlight:
            case PageTurnOperations.Unhighight:
            case PageTurnOperations.Enable:
            case PageTurnOperations.Disable:
              break;
            default:
              break;
          }
          break;
        case PageTurnDirections.Forward:
          switch (pageTurnOperations)
          {
            case PageTurnOperations.Show:
              _bookItems[ForwardCurlMaskPageTurnString].Visible = true;
              break;
            case PageTurnOperations.Hide:
              _bookItems[ForwardCurlMaskPageTurnString].Visible = false;
              break;
            case PageTurnOperations.StartFlashing:
            case PageTurnOperations.StopFlashing:
            case PageTurnOperations.Highlight:
            case PageTurnOperations.Unhighight:
            case PageTurnOperations.Enable:
            case PageTurnOperations.Disable:
              break;
            default:
              break;
          }
          break;
        default:
          throw new ArgumentOutOfRangeException("Unhandled type of PageTurnDirections: " + pageTurnDirections);
      }
    }

    //PageTurnOperations can include Show, Hide, StartFlashing, StopFlashing Highlight and Unhighlight
    private void PageTurnIndicatorOperations(PageTurnOperations pageTurnOperations, [Optional, DefaultParameterValue(PageTurnDirections.Forward | PageTurnDirections.Back)]PageTurnDirections pageTurnDirections)
    {
      // Dispatches on the current style. Curl handles the masks first and then the curls.
      // FingerSwipe has one item and ignores the direction argument.
      switch (PageTurnIndicatorType)
      {
        case PageTurnIndicatorType.Curl:
          DoPageCurlMaskOperations(pageTurnOperations, pageTurnDirections);
          DoPageTurnOperations(pageTurnOperations, pageTurnDirections);
          break;
        case PageTurnIndicatorType.Button:
        case PageTurnIndicatorType.Arrow:
        case PageTurnIndicatorType.Rectangle:
          DoPageTurnOperations(pageTurnOperations, pageTurnDirections);          
          break;
        case PageTurnIndicatorType.FingerSwipe:
          switch (pageTurnOperations)
          {
            case PageTurnOperations.Show:
              FingerSwipePageTurnIndicator.Visible = true;
              break;
            case PageTurnOperations.Hide:
              FingerSwipePageTurnIndicator.Visible = false;
              break;
            case PageTurnOperations.StartFlashing:
              FingerSwipePageTurnIndicator.StartFlashing();
              break;
            case PageTurnOperations.StopFlashing:
              FingerSwipePageTurnIndicator.StopFlashing();
              break;
            case PageTurnOperations.Highlight:
              FingerSwipePageTurnIndicator.Highlight();
              break;
            case PageTurnOperations.Unhighight:
              FingerSwipePageTurnIndicator.Unhighlight();
              break;
            case PageTurnOperations.Enable:
              FingerSwipePageTurnIndicator.Enable();
              break;
            case PageTurnOperations.Disable:
              FingerSwipePageTurnIndicator.Disable();
              break;
          }
          break;
        default:
          throw new NotImplementedException("Unhandled type of PageTurnIndicator: " + PageTurnIndicatorType);
      }
    }

    /// <summary>
    /// Shows only the indicators valid for the current page. _ShowPageTurnIndicators is the
    /// unconditional form.
    /// </summary>
    public void ShowPageTurnIndicators()
    {
      ShowValidPageTurnIndicatorsForPage(CurrentPage);
    }
    private void _ShowPageTurnIndicators([Optional, DefaultParameterValue(PageTurnDirections.Forward | PageTurnDirections.Back)]PageTurnDirections pageTurnDirections)
    {
      PageTurnIndicatorOperations(PageTurnOperations.Show, pageTurnDirections);
    }

    /// <summary>
    /// Hides both directions of the current style. Items of other styles keep their visibility.
    /// </summary>
    public void HidePageTurnIndicators()
    {
      _HidePageTurnIndicators();
    }
    private void _HidePageTurnIndicators([Optional, DefaultParameterValue(PageTurnDirections.Forward | PageTurnDirections.Back)]PageTurnDirections pageTurnDirections)
    {
      PageTurnIndicatorOperations(PageTurnOperations.Hide, pageTurnDirections);
    }

    /// <summary>
    /// For every style but FingerSwipe, the direction must be Forward, Back or both, as in the
    /// other public indicator methods, and the operation reaches only the current style's items.
    /// </summary>
    public void StartFlashingPageTurnIndicators([Optional, DefaultParameterValue(PageTurnDirections.Forward | PageTurnDirections.Back)]PageTurnDirections pageTurnDirections)
    {
      PageTurnIndicatorOperations(PageTurnOperations.StartFlashing, pageTurnDirections);
    }

    public void StopFlashingPageTurnIndicators([Optional, DefaultParameterValue(PageTurnDirections.Forward | PageTurnDirections.Back)]PageTurnDirections pageTurnDirections)
    {
      PageTurnIndicatorOperations(PageTurnOperations.StopFlashing, pageTurnDirections);
    }

    public void HighlightPageTurnIndicators([Optional, DefaultParameterValue(PageTurnDirections.Forward | PageTurnDirections.Back)]PageTurnDirections pageTurnDirections)
    {
      PageTurnIndicatorOperations(PageTurnOperations.Highlight, pageTurnDirections);
    }

    public void UnhighlightPageTurnIndicators([Optional, DefaultParameterValue(PageTurnDirections.Forward | PageTurnDirections.Back)]PageTurnDirections pageTurnDirections)
    {
      PageTurnIndicatorOperations(PageTurnOperations.Unhighight, pageTurnDirections);
    }

    public void EnablePageTurnIndicators([Optional, DefaultParameterValue(PageTurnDirections.Forward | PageTurnDirections.Back)]PageTurnDirections pageTurnDirections)
    {
      PageTurnIndicatorOperations(PageTurnOperations.Enable, pageTurnDirections);
    }

    public void DisablePageTurnIndicators([Optional, DefaultParameterValue(PageTurnDirections.Forward | PageTurnDirections.Back)]PageTurnDirections pageTurnDirections)
    {
      PageTurnIndicatorOperations(PageTurnOperations.Disable, pageTurnDirections);
    }

    /// <summary>
    /// Disposes and clears the indicator items, then creates fresh graphics and rectangles, all
    /// hidden.
    /// </summary>
    private List<DownloadWaitEvent> DownloadPageTurnIndicators()
    {
      // dispose and empty out old page turn indicators
      if (_bookItems.ContainsKey(ForwardButtonPageTurnString) && _bookItems[ForwardButtonPageTurnString] != null)
      {
        // Each existing item is disposed and its slot set to null. The keys stay in the dictionary
        // until Layout fills them again.
        _bookItems[ForwardButtonPageTurnString].Dispose();
        _bookItems[ForwardButtonPageTurnString] = null;
      }

      if (_bookItems.ContainsKey(BackButtonPageTurnString) && _bookItems[BackButtonPageTurnString] != null)
      {
        _bookItems[BackButtonPageTurnString].Dispose();
        _bookItems[BackButtonPageTurnString] = null;
      }

      if (_bookItems.ContainsKey(ForwardCurlPageTurnString) && _bookItems[ForwardCurlPageTurnString] != null)
      {
        _bookItems[ForwardCurlPageTurnString].Dispose();
        _bookItems[ForwardCurlPageTurnString] = null;
      }

      if (_bookItems.ContainsKey(BackCurlPageTurnString) && _bookItems[BackCurlPageTurnString] != null)
      {
        _bookItems[BackCurlPageTurnString].Dispose();
        _bookItems[BackCurlPageTurnString] = null;
      }

      if (_bookItems.ContainsKey(ForwardCurlMaskPageTurnString) && _bookItems[ForwardCurlMaskPageTurnString] != null)
      {
        _bookItems[ForwardCurlMaskPageTurnString].Dispose();
        _bookItems[ForwardCurlMaskPageTurnString] = null;
      }

      if (_bookItems.ContainsKey(BackCurlMaskPageTurnString) && _bookItems[BackCurlMaskPageTurnString] != null)
      {
        _bookItems[BackCurlMaskPageTurnString].Dispose();
        _bookItems[BackCurlMaskPageTurnString] = null;
      }

      if (_bookItems.ContainsKey(ForwardArrowPageTurnString) && _bookItems[ForwardArrowPageTurnString] != null)
      {
        _bookItems[ForwardArrowPageTurnString].Dispose();
        _bookItems[ForwardArrowPageTurnString] = null;
      }

      if (_bookItems.ContainsKey(BackArrowPageTurnString) && _bookItems[BackArrowPageTurnString] != null)
      {
        _bookItems[BackArrowPageTurnString].Dispose();
        _bookItems[BackArrowPageTurnString] = null;
      }

      if (_bookItems.ContainsKey(ForwardRectanglePageTurnString) && _bookItems[ForwardRectanglePageTurnString] != null)
      {
        _bookItems[ForwardRectanglePageTurnString].Dispose();
        _bookItems[ForwardRectanglePageTurnString] = null;
      }

      if (_bookItems.ContainsKey(BackRectanglePageTurnString) && _bookItems[BackRectanglePageTurnString] != null)
      {
        _bookItems[BackRectanglePageTurnString].Dispose();
        _bookItems[BackRectanglePageTurnString] = null;
      }

      if (_bookItems.ContainsKey(FingerSwipePageTurnString) && _bookItems[FingerSwipePageTurnString] != null)
      {
        _bookItems[FingerSwipePageTurnString].Dispose();
        _bookItems[FingerSwipePageTurnString] = null;
      }

      // The shared list is emptied here, and Update adds the returned events to it, so
      // IsDownloaded waits only on the new graphics.
      if (_pageTurnIndicatorWaitEvents.Count > 0)
        _pageTurnIndicatorWaitEvents.Clear();

      var pageTurnIndicatorWaitEvents = new List<DownloadWaitEvent>();

      // All eleven items are created as children of BookContainer, and the graphics come from the
      // merged media set.
      _forwardButtonPageTurnIndicatorGraphic = _graphicFactory.Create(_mediaSet, ForwardButtonGraphic, BookContainer, false);
      _backButtonPageTurnIndicatorGraphic = _graphicFactory.Create(_mediaSet, BackButtonGraphic, BookContainer, false);
      _forwardCurlPageTurnIndicatorGraphic = _graphicFactory.Create(_mediaSet, ForwardCurlGraphic, BookContainer, false);
      _backCurlPageTurnIndicatorGraphic = _graphicFactory.Create(_mediaSet, BackCurlGraphic, BookContainer, false);
      _forwardCurlMaskPageTurnIndicatorGraphic = _graphicFactory.Create(_mediaSet, ForwardCurlMaskGraphic, BookContainer, false);
      _backCurlMaskPageTurnIndicatorGraphic = _graphicFactory.Create(_mediaSet, BackCurlMaskGraphic, BookContainer, false);

      _forwardArrowPageTurnIndicatorGraphic = _graphicFactory.Create(_mediaSet, ForwardArrowGraphic, BookContainer, false);
      _backArrowPageTurnIndicatorGraphic = _graphicFactory.Create(_mediaSet, BackArrowGraphic, BookContainer, false);

      _forwardRectanglePageTurnIndicatorRect = _rectangleFactory.Create(new Rect(0, 0, PageTurnRectSize, PageTurnRectSize), BookContainer);
      _backRectanglePageTurnIndicatorRect = _rectangleFactory.Create(new Rect(0, 0, PageTurnRectSize, PageTurnRectSize), BookContainer);

      _fingerSwipePageTurnIndicatorGraphic = _graphicFactory.Create(_mediaSet, FingerSwipeGraphic, BookContainer, false);

      // Every new item starts hidden. The style switch or the refresh after Layout decides which
      // items become visible.
      _forwardButtonPageTurnIndicatorGraphic.Visible = false;
      _backButtonPageTurnIndicatorGraphic.Visible = false;
      _forwardCurlPageTurnIndicatorGraphic.Visible = false;
      _backCurlPageTurnIndicatorGraphic.Visible = false;
      _forwardCurlMaskPageTurnIndicatorGraphic.Visible = false;
      _backCurlMaskPageTurnIndicatorGraphic.Visible = false;
      _forwardArrowPageTurnIndicatorGraphic.Visible = false;
      _backArrowPageTurnIndicatorGraphic.Visible = false;
      _forwardRectanglePageTurnIndicatorRect.Visible = false;
      _backRectanglePageTurnIndicatorRect.Visible = false;
      _fingerSwipePageTurnIndicatorGraphic.Visible = false;

      // The curl masks are not enabled here, unlike the other graphics.
      _forwardButtonPageTurnIndicatorGraphic.Enable(); 
      _backButtonPageTurnIndicatorGraphic.Enable();
      _forwardCurlPageTurnIndicatorGraphic.Enable();
      _backCurlPageTurnIndicatorGraphic.Enable();
      _forwardArrowPageTurnIndicatorGraphic.Enable();      
      _backArrowPageTurnIndicatorGraphic.Enable();
      _forwardRectanglePageTurnIndicatorRect.Enable();
      _backRectanglePageTurnIndicatorRect.Enable();
      _fingerSwipePageTurnIndicatorGraphic.Enable();

      // On each side, both the curl and its mask turn the page when pressed. Pressing forward
      // calls TurnToNextPage, which throws when the turn is not allowed.
      _forwardButtonPageTurnIndicatorGraphic.Pressed += ForwardPageTurnIndicatorOnPressed;
      _backButtonPageTurnIndicatorGraphic.Pressed += BackPageTurnIndicatorOnPressed;
      _forwardCurlPageTurnIndicatorGraphic.Pressed += ForwardPageTurnIndicatorOnPressed;
      _backCurlPageTurnIndicatorGraphic.Pressed += BackPageTurnIndicatorOnPressed;
      _forwardCurlMaskPageTurnIndicatorGraphic.Pressed += ForwardPageTurnIndicatorOnPressed;
      _backCurlMaskPageTurnIndicatorGraphic.Pressed += BackPageTurnIndicatorOnPressed;
      _forwardArrowPageTurnIndicatorGraphic.Pressed += ForwardPageTurnIndicatorOnPressed;
      _backArrowPageTurnIndicatorGraphic.Pressed += BackPageTurnIndicatorOnPressed;
      // Finger swipe has no press handler, so it never turns a page by press.
      _forwardRectanglePageTurnIndicatorRect.Pressed += ForwardPageTurnIndicatorOnPressed;
      _backRectanglePageTurnIndicatorRect.Pressed += BackPageTurnIndicatorOnPressed;

      // The rectangles have no wait events because they need no media download.
      pageTurnIndicatorWaitEvents.Add(new DownloadWaitEvent(_backButtonPageTurnIndicatorGraphic));
      pageTurnIndicatorWaitEvents.Add(new DownloadWaitEvent(_forwardButtonPageTurnIndicatorGraphic));
      pageTurnIndicatorWaitEvents.Add(new DownloadWaitEvent(_backCurlPageTurnIndicatorGraphic));
      pageTurnIndicatorWaitEvents.Add(new DownloadWaitEvent(_forwardCurlPageTurnIndicatorGraphic));
      pageTurnIndicatorWaitEvents.Add(new DownloadWaitEvent(_backCurlMaskPageTurnIndicatorGraphic));
      pageTurnIndicatorWaitEvents.Add(new DownloadWaitEvent(_forwardCurlMaskPageTurnIndicatorGraphic));
      pageTurnIndicatorWaitEvents.Add(new DownloadWaitEvent(_backArrowPageTurnIndicatorGraphic));
      pageTurnIndicatorWaitEvents.Add(new DownloadWaitEvent(_forwardArrowPageTurnIndicatorGraphic));
      pageTurnIndicatorWaitEvents.Add(new DownloadWaitEvent(_fingerSwipePageTurnIndicatorGraphic));

      // Forces Update to run Layout again after indicators are recreated.
      _isLayoutNeeded = true;

      return pageTurnIndicatorWaitEvents;
    }

    /// <summary>
    /// Any exception from TurnToNextPage propagates out of this handler to whatever raised Pressed.
    /// </summary>
    private void ForwardPageTurnIndicatorOnPressed(object sender, PressEventArgs pressEventArgs)
    {
      TurnToNextPage();
    }

    private void BackPageTurnIndicatorOnPressed(object sender, PressEventArgs pressEventArgs)
    {
      TurnToPreviousPage();
    }

    /// <summary>
    /// Builds page pageNumber, starts its download and wires its events. Page 0 is the cover, built
    /// from the book's title, author and illustrator locations. Page n (n &gt;= 1) uses
    /// _bookData.Pages[n - 1]. Each new page starts hidden.
    /// </summary>
    private DownloadPageWaitEvent DownloadPage(int pageNumber)
    {
      if (pageNumber == Cover)
      {
        var pageData = new PageData
        {
          PageNumber = Cover,
        };
        // The cover gets a PageData that holds only its number. Its final argument is true when
        // BookOperations lacks ReadyForUse.
        _pages[pageNumber] = new CoverPage(_gameObject, _logger, pageData, _bookData.TitleLoc, _bookData.AuthorLoc, _bookData.IllustratorLoc, _mediaSet, _graphicFactory, _selectableTextFactory, _audioFactory, _audioManager, _audioSyncHighlighterFactory, _rectangleFactory, _textFactory, false, BookContainer, _bookData.Pages.Count, !((BookOperations & BookOperations.ReadyForUse) == BookOperations.ReadyForUse));
        // The cover sits above every page. With 10 data pages, TopZIndex is 11, and page n gets a
        // z-index of 10 - n. So page 1 is 9 and page 10 is 0, and earlier pages stack above later
        // ones.
        _pages[pageNumber].ZIndex = TopZIndex;
      }
      else
      {
        // For example, page 3 of a ten-page book reads _bookData.Pages[2] and gets z-index 7.
        int pageNumberExceptForCover = pageNumber - 1;
        _pages[pageNumber] = new Page(_gameObject, _logger, _bookData.Pages[pageNumberExceptForCover], _mediaSet, _graphicFactory, _selectableTextFactory, _audioFactory, _audioManager, _audioSyncHighlighterFactory, _rectangleFactory, _textFactory, false, BookContainer, _bookData.Pages.Count, _displayPageNumbers);
        _pages[pageNumber].ZIndex = _bookData.Pages.Count - pageNumber;
      }
      // The download starts before the page is hidden, and the page stays hidden until a turn or
      // OpenBook makes it visible.
      _pages[pageNumber].Download();
      _pages[pageNumber].Visible = false;
      // Removing before adding keeps exactly one subscription when a page number is rebuilt.
      _pages[pageNumber].TextPressed -= PageOnTextPressed;
      _pages[pageNumber].TextPressed += PageOnTextPressed;

      // Text is enabled on each new page regardless of whether the book is currently enabled.
      _pages[pageNumber].EnableText();

      // The audio flag follows the most recent start or stop from any page.
      _pages[pageNumber].AudioStarted += OnPageAudioStarted;
      _pages[pageNumber].AudioStopped += OnPageAudioStopped;

      // Update collects this event for the pages it creates, and _TurnToPage discards it.
      return new DownloadPageWaitEvent(_pages[pageNumber]);
    }

    /// <summary>
    /// The result of a turn check. PageNumber stays -1 and Exception is set for every status except
    /// ValidPage.
    /// </summary>
    private class CanTurnPageStatus
    {
      private readonly CanTurnPageEnum _canTurnPage;
      private Exception _exception;
      private int _nextPage;

      public CanTurnPageStatus(CanTurnPageEnum canTurnPage, Exception exception = null, int nextPage = -1)
      {
        _canTurnPage = canTurnPage;
        _exception = exception;
        _nextPage = nextPage;
      }

      public CanTurnPageEnum Status
      {
        get { return _canTurnPage; }
      }

      public Exception Exception
      {
        get { return _exception; }
      }

      public int PageNumber
      {
        get { return _nextPage; }
      }
    }

    /// <summary>
    /// The reasons a turn check can give. Callers compare only against ValidPage and otherwise
    /// throw the status's exception.
    /// </summary>
    private enum CanTurnPageEnum
    {
      BookNotReady,
      PageTurningDisabled,
      PageVisibilityNotSet,
      LimitedPage,
      AlreadyOnFirstLimitedPage,
      AlreadyOnLastLimitedPage,
      AlreadyOnLastPage,
      InvalidPageNumber,
      ValidPage,
    }


    /// <summary>
    /// Picks the next page going forward. With a page limit, it skips ahead to the next page in the
    /// limit. For example, with limit {2,5} and current page 2, the result is 5. The failure cases
    /// carry an exception, which TurnToNextPage throws.
    /// </summary>
    private CanTurnPageStatus CanTurnToNextPage()
    {
      // The checks run in a fixed order, so a book that is not downloaded reports BookNotReady
      // even when turning is also disabled.
      if (!IsDownloaded)
      {
        return new CanTurnPageStatus(CanTurnPageEnum.BookNotReady, new TypeLoadException("Book not ready for page turning"));
      }

      if (!PageTurnEnabled)
      {
        return new CanTurnPageStatus(CanTurnPageEnum.PageTurningDisabled, new InvalidOperationException("Page turning is disabled"));
      }

      // Either next-page freedom flag allows a forward turn.
      bool containsPageVisibility = (PageVisibilityOptions & PageVisibilityOptions.WithFreedomOfNextPage) == PageVisibilityOptions.WithFreedomOfNextPage ||
                                    (PageVisibilityOptions & PageVisibilityOptions.WithSingleFreedomOfNextPage) == PageVisibilityOptions.WithSingleFreedomOfNextPage;

      if (!containsPageVisibility)
      {
        return new CanTurnPageStatus(CanTurnPageEnum.PageVisibilityNotSet, new InvalidOperationException("PageVisibilityOptions option not set for turning to Next page"));
      }

      int nextPage = CurrentPage;
      // The cover is 0 and the last page is PageCount, so there is no forward turn from PageCount.
      if (CurrentPage < _bookData.Pages.Count)
      {
        // For example, with no limit and ten pages, page 9 gives 10. With limit {2,5}, page 5 is
        // not below the highest limited page, so it reports AlreadyOnLastPage.
        if (_limitToPages.IsEmpty() || CurrentPage < _limitToPages.Max())
        {
          nextPage++;
          
          //If we are on a page and we want to traverse the limited pages in the set to determine the next valid page.
          if (!_limitToPages.IsEmpty())
          {
            // Stops one past PageCount when no limited page lies ahead, which the check below
            // reports.
            while (!_limitToPages.Contains(nextPage) && nextPage <= PageCount)
            {
              // For example, with limit {2,5,8} and current page 2, pages 3 and 4 are skipped and
              // 5 is chosen.
              nextPage++;
            }

            if (nextPage > PageCount)
            {
              return new CanTurnPageStatus(CanTurnPageEnum.AlreadyOnLastLimitedPage, new InvalidOperationException(string.Format("Cannot turn past the last page in the limit. On page {0}", CurrentPage)));
            }
          }
        }
        else
        {
          return new CanTurnPageStatus(CanTurnPageEnum.AlreadyOnLastPage, new InvalidOperationException(string.Format("Already on the last page. Number {0}", CurrentPage))); 
        }
      }
      else
      {
        return new CanTurnPageStatus(CanTurnPageEnum.AlreadyOnLastPage, new InvalidOperationException(string.Format("Already on the last page. Number {0}", CurrentPage)));
      }
      
      int nextPageSelected = nextPage;

      return new CanTurnPageStatus(CanTurnPageEnum.ValidPage, null, nextPageSelected);
    }
    /// <summary>
    /// Turn to next page
    /// </summary>
    public void TurnToNextPage()
    {
      // The exception is a TypeLoadException when the book is not downloaded and an
      // InvalidOperationException otherwise.
      CanTurnPageStatus canTurnPageStatus = CanTurnToNextPage();
      
      if (canTurnPageStatus.Status == CanTurnPageEnum.ValidPage)
      {
        _TurnToPage(canTurnPageStatus.PageNumber);
      }
      else
      {
        // Throws the reason the turn is invalid.
        throw canTurnPageStatus.Exception;
      }
    }

    /// <summary>
    /// The mirror of CanTurnToNextPage, going backward toward the cover (page 0). With limit {1,4}
    /// and current page 4, the result is 1.
    /// </summary>
    private CanTurnPageStatus CanTurnToPreviousPage()
    {
      if (!IsDownloaded)
      {
        return new CanTurnPageStatus(CanTurnPageEnum.BookNotReady, new TypeLoadException("Book not ready for page turning"));
      }

      if (!PageTurnEnabled)
      {
        return new CanTurnPageStatus(CanTurnPageEnum.PageTurningDisabled, new InvalidOperationException("Page turning is disabled"));
      }

      // Either previous-page freedom flag allows a backward turn.
      bool containsPageVisibility = (PageVisibilityOptions & PageVisibilityOptions.WithFreedomOfPreviousPage) == PageVisibilityOptions.WithFreedomOfPreviousPage ||
                                    (PageVisibilityOptions & PageVisibilityOptions.WithSingleFreedomOfPreviousPage) == PageVisibilityOptions.WithSingleFreedomOfPreviousPage;

      if (!containsPageVisibility)
      {
        return new CanTurnPageStatus(CanTurnPageEnum.PageVisibilityNotSet, new InvalidOperationException("PageVisibilityOptions option not set for turning to Previous page"));
      }

      int nextPage = CurrentPage;
      if (CurrentPage > Cover)
      {
        // For example, with no limit, page 1 gives 0 and page 0 reports AlreadyOnFirstLimitedPage.
        // With limit {1,4}, page 1 is not above the lowest limited page, so it reports the same
        // status.
        if (_limitToPages.IsEmpty() || CurrentPage > _limitToPages.Min())
        {
          nextPage--;
          //If we are on a page and we want to traverse the limited pages in the set to determine the next valid page.
          if (!_limitToPages.IsEmpty())
          {
            // Stops at -1 when no limited page lies behind, which the check below reports.
            while (!_limitToPages.Contains(nextPage) && nextPage >= Cover)
            {
              // For example, with limit {1,4,7} and current page 7, pages 6 and 5 are skipped and
              // 4 is chosen.
              nextPage--;
            }

            if (nextPage < Cover)
            {
              return new CanTurnPageStatus(CanTurnPageEnum.AlreadyOnFirstLimitedPage, new InvalidOperationException(string.Format("Cannot turn to a previous page because there isn't one available. On page {0}", CurrentPage)));
            }
          }
        }
        else
        {
          return new CanTurnPageStatus(CanTurnPageEnum.AlreadyOnFirstLimitedPage, new InvalidOperationException(string.Format("Cannot turn to previous page. Already on the page {0}", CurrentPage)));
        }
      }
      else
      {
        return new CanTurnPageStatus(CanTurnPageEnum.AlreadyOnFirstLimitedPage, new InvalidOperationException(string.Format("Cannot turn to previous page. Already on the page {0}", CurrentPage)));
      }

      int nextPageSelected = nextPage;

      return new CanTurnPageStatus(CanTurnPageEnum.ValidPage, null, nextPageSelected);
    }
    /// <summary>
    /// Turn to previous page
    /// </summary>
    public void TurnToPreviousPage()
    {
      CanTurnPageStatus canTurnPageStatus = CanTurnToPreviousPage();

      if (canTurnPageStatus.Status == CanTurnPageEnum.ValidPage)
      {
        _TurnToPage(canTurnPageStatus.PageNumber);
      }
      else
      {
        throw canTurnPageStatus.Exception;
      }
    }

    /// <summary>
    /// Validates a direct jump. The limit set is checked first, then visibility, then the cover
    /// permission, and last the page range 0..PageCount.
    /// </summary>
    private CanTurnPageStatus CanTurnToPage(int pageNumber)
    {
      if (!IsDownloaded)
      {
        return new CanTurnPageStatus(CanTurnPageEnum.BookNotReady, new TypeLoadException("Book not ready for page turning"));
      }

      if (!PageTurnEnabled)
      {
        return new CanTurnPageStatus(CanTurnPageEnum.PageTurningDisabled, new InvalidOperationException("Page Turning is currently disabled."));
      }

      // For example, with limit {2,5}, asking for page 3 reports LimitedPage before visibility or
      // range are checked.
      if (!_limitToPages.IsEmpty() && !_limitToPages.Contains(pageNumber))
      {
        return new CanTurnPageStatus(CanTurnPageEnum.LimitedPage, new InvalidOperationException(string.Format("Page {0} is currently not available. It is not in the set of limited pages.", pageNumber)));
      }

      // A direct jump is allowed with previous-page freedom or single next-page freedom.
      // WithFreedomOfNextPage alone does not permit it.
      bool containsPageVisibility = (PageVisibilityOptions & PageVisibilityOptions.WithFreedomOfPreviousPage) == PageVisibilityOptions.WithFreedomOfPreviousPage ||
                                    (PageVisibilityOptions & PageVisibilityOptions.WithSingleFreedomOfPreviousPage) == PageVisibilityOptions.WithSingleFreedomOfPreviousPage ||
                                    (PageVisibilityOptions & PageVisibilityOptions.WithSingleFreedomOfNextPage) == PageVisibilityOptions.WithSingleFreedomOfNextPage;
      
      if (!containsPageVisibility)
      {
        return new CanTurnPageStatus(CanTurnPageEnum.PageVisibilityNotSet, new InvalidOperationException("PageVisibilityOptions option not set for turning page"));
      }

      if (pageNumber == Cover)
      {
        // The cover also needs the Cover visibility flag, on top of the general jump permission.
        containsPageVisibility = (PageVisibilityOptions & PageVisibilityOptions.Cover) == PageVisibilityOptions.Cover;
        if (!containsPageVisibility)
        {
          return new CanTurnPageStatus(CanTurnPageEnum.PageVisibilityNotSet, new InvalidOperationException("PageVisibilityOptions option not set for turning to cover page"));
        }
      }

      // With no limit, a page such as -1 or PageCount + 1 passes the earlier checks and fails
      // here.
      if (pageNumber < Cover || pageNumber > PageCount)
      {
        return new CanTurnPageStatus(CanTurnPageEnum.InvalidPageNumber, new InvalidOperationException(string.Format("Cannot change to page {0}. The book has pages {1} to {2}.", pageNumber, Cover, PageCount)));
      }

      int nextPageSelected = pageNumber;

      return new CanTurnPageStatus(CanTurnPageEnum.ValidPage, null, nextPageSelected);
    }
    /// <summary>
    /// Turn to page
    /// </summary>
    /// <param name="pageNumber">The page to turn to</param>
    private void _TurnToPage(int pageNumber)
    {
      // Turning to the current page makes it visible and raises PageTurned, but execution still
      // falls through to the animated turn below.
      if (!_pages.ContainsKey(pageNumber))
      {
        // The page is created and its download started on demand. The returned wait event is not
        // kept, so the turn goes ahead without waiting for it.
        DownloadPage(pageNumber);
      }

      if (CurrentPage == pageNumber)
      {
        _pages[pageNumber].Visible = true;
        _pageTurned.RaiseEvent(this, new PageTurnedEventArgs(CurrentPage, pageNumber));
      }

      // The incoming page's background is brought to the front before the animation starts.
      _pages[pageNumber].BackgroundImage.IsInFront = true;

      // For example, going from page 5 to page 2 the direction is Previous. An equal or higher
      // target gives Next.
      PageTurnDirection pageTurnDirection = PageTurnDirection.Next;
      if (pageNumber < CurrentPage)
      {
        pageTurnDirection = PageTurnDirection.Previous;
      }

      // The outgoing page may not exist, for example when the cover was never created. In that
      // case null is passed.
      _pageTurnAction.TurnPage(pageTurnDirection, _pages.ContainsKey(CurrentPage) ? _pages[CurrentPage] : null, _pages[pageNumber], _isPlayingPageAudio);

      // Setting CurrentPage refreshes indicator visibility for the new page.
      CurrentPage = pageNumber;
      // Glossary words are added to the destination page after every turn, including a turn back
      // to a page already visited.
      CreateGlossaryWordsOnPage(pageNumber);
    }

    /// <summary>
    /// Turn to page
    /// </summary>
    /// <param name="pageNumber">The page to turn to</param>
    public void TurnToPage(int pageNumber)
    {
      // An invalid jump throws the status's exception, and a valid one goes straight to
      // _TurnToPage.
      CanTurnPageStatus canTurnPageStatus = CanTurnToPage(pageNumber);
      if (canTurnPageStatus.Status != CanTurnPageEnum.ValidPage)
      {
        throw canTurnPageStatus.Exception;
      }
      _TurnToPage(pageNumber);
    }

    /// <summary>
    /// Opens the book by turning to the first page
    /// </summary>
    public void OpenBook()
    {
      // Pages that have not been created yet leave the book unopened without an error.
      if (_pages == null)
      {
        throw new InvalidOperationException("Pages not initialized. Call CreateBook and wait for the wait event to finish");
      }

      if (_pages.Count == 0)
        return;

      // CurrentPage is the cover or page 1 from the constructor unless LimitToPages moved it, and
      // that page must already exist in _pages.
      _pages[CurrentPage].Visible = true;
      _pages[CurrentPage].BackgroundImage.IsInFront = true;

      CreateGlossaryWordsOnPage(CurrentPage);
    }

    /// <summary>
    /// Limit the book to certain pages. Passing no pages will disable the limitation.
    /// </summary>
    /// <param name="pages">The set of pages to limit the book to...</param>
    public void LimitToPages(params int[] pages)
    {
      // For example, LimitToPages(5, 2, 5) stores {2,5}, and a current page of 1 moves to 2. With
      // ten data pages, 11 or -1 throws ArgumentOutOfRangeException and the old limit stays.
      if (!pages.IsEmpty())
      {
        if (pages.Any(x => x < Cover) || pages.Any(x => x > _bookData.Pages.Count()))
        {
          throw new ArgumentOutOfRangeException("pages");
        }

        _limitToPages = pages.Distinct()
                             .OrderBy(x => x)
                             .ToArray();

        //Reset the page if the current page is not contained.

        if (!_limitToPages.Contains(CurrentPage))
          CurrentPage = _limitToPages.Min();        
      }
      else
      {
        // An empty array removes the limit.
        _limitToPages = pages;
      }

      // After a reset, the indicators are refreshed twice, once by the CurrentPage setter and once
      // here. The reset only changes the page number and does not make the new page visible.
      ShowValidPageTurnIndicatorsForPage(CurrentPage);
    }
    /// <summary>
    /// These read from the current page and throw KeyNotFoundException if that page has not been
    /// created.
    /// </summary>
    public PageReadWaitEvent ReadCurrentPage(AudioHighlightOption audioHighlightOption)
    {
      return _pages[CurrentPage].ReadPage(audioHighlightOption);
    }

    public AudioWaitEvent ReadLineOnCurrentPage(int box, int line, AudioHighlightOption audioHighlightOption)
    {
      return _pages[CurrentPage].ReadLine(box, line, audioHighlightOption);
    }

    public AudioWaitEvent ReadTextBox(int box, AudioHighlightOption audioHighlightOption)
    {
      return _pages[CurrentPage].ReadTextBox(box, audioHighlightOption);
    }

    public IPage GetCurrentPage()
    {
      if (_pages == null)
      {
        throw new InvalidOperationException("Pages not yet initialized. Call CreateBook method.");
      }
      // Only a null dictionary is checked here. A current page missing from it throws
      // KeyNotFoundException.
      return _pages[CurrentPage];
    }

    /// <summary>
    /// Applies the factor to every page and indicator item created so far and records it in _scale.
    /// </summary>
    public void Scale(double scalar)
    {
      _scale = scalar;
      foreach (KeyValuePair<int, IPage> page in _pages)
      {
        page.Value.Scale(scalar);
      }
      foreach (KeyValuePair<string, BookItem> bookItem in _bookItems)
      {
        bookItem.Value.Scale(scalar);
      }
    }

    /// <summary>
    /// Runs the same scaling as an animation on every page and item and returns all their wait
    /// events, so a caller can wait for the whole book.
    /// </summary>
    public List<WaitEvent> ScaleTo(double scalar, int milliseconds, EaseType easeType)
    {
      _scale = scalar;
      var waitEvents = new List<WaitEvent>();
      foreach (KeyValuePair<int, IPage> page in _pages)
      {
        waitEvents.AddRange(page.Value.ScaleTo(scalar, milliseconds, easeType));
      }
      foreach (KeyValuePair<string, BookItem> bookItem in _bookItems)
      {
        waitEvents.AddRange(bookItem.Value.ScaleTo(scalar, milliseconds, easeType));
      }
      return waitEvents;
    }

    /// <summary>
    /// Set by any page's audio start and cleared by any page's audio stop.
    /// </summary>
    private void OnPageAudioStarted(object sender, PageAudioEventArgs pageAudioEventArgs)
    {
      _isPlayingPageAudio = true;
    }

    private void OnPageAudioStopped(object sender, PageAudioEventArgs pageAudioEventArgs)
    {
      _isPlayingPageAudio = false;
    }

    /// <summary>
    /// Three media sets always load. The others depend on BookOperations, and the find-word and
    /// learn-new-words options also enable target and glossary words. Those flags must be set
    /// before Update reaches the page stage.
    /// </summary>
    private TaskWaitEvent<IMediaSet>[] LoadBookMedia()
    {
      // The global, passage audio and front page sets load for every book, keyed by this book's
      // number.
      var waitEvents = new List<TaskWaitEvent<IMediaSet>>{
          LoadBookMediaByMediaSetName("Books_Global"), LoadBookMediaByMediaSetName("Books_PassageAudio"), 
          LoadBookMediaByMediaSetName("Books_FrontPage")   
        };

      if ((BookOperations & BookOperations.FindWord) == BookOperations.FindWord)
      {
        waitEvents.Add(LoadBookMediaByMediaSetName("Books_FindAWord"));
        waitEvents.Add(LoadBookMediaByMediaSetName("MediaSetBooster"));
        _enableTargetWords = true;
        _enableGlossaryWords = true;
      }

      // Glossary media and glossary words need both LearnNewWords and a readable book.
      if ((BookOperations & BookOperations.LearnNewWords) == BookOperations.LearnNewWords && _bookData.IsReadable)
      {
        waitEvents.Add(LoadBookMediaByMediaSetName("Books_Glossary"));
        _enableGlossaryWords = true;
      }

      // Listen media also loads for any segment other than FullySupported.
      if ((BookOperations & BookOperations.Listen) == BookOperations.Listen || _bookSegment != BookSegment.FullySupported)
      {
        waitEvents.Add(LoadBookMediaByMediaSetName("Books_ListenToAStory"));
      }

      if ((BookOperations & BookOperations.ReadOnYourOwn) == BookOperations.ReadOnYourOwn)
      {
        waitEvents.Add(LoadBookMediaByMediaSetName("Books_ReadOnYourOwn"));
      }

      if ((BookOperations & BookOperations.Record) == BookOperations.Record)
      {
        waitEvents.Add(LoadBookMediaByMediaSetName("Books_Record"));
      }

      return waitEvents.ToArray();
    }

    private TaskWaitEvent<IMediaSet> LoadBookMediaByMediaSetName(string mediaSetName)
    {
      // Each lookup uses this book's number, so every media set requested is for this book.
      var task = _mediaSetFactory.LookupMedia(mediaSetName, _bookData.BookNumber, false);
      // Each finished lookup merges into one shared media set. The first result becomes the base
      // and later ones add their records to it.
      task.ContinueWith(t => UpdateMediaSet(t.Result), TaskContinuationOptions.ExecuteSynchronously);

      return new TaskWaitEvent<IMediaSet>(task);
    }

    /// <summary>
    /// The first set that arrives becomes the base, so the order of the merge follows completion
    /// order.
    /// </summary>
    private void UpdateMediaSet(IMediaSet mediaSet)
    {
      // Runs in the lookup task's continuation, not under Update's lock.
      if (_mediaSet == null)
      {
        _mediaSet = mediaSet;
      }
      else
      {
        _mediaSet.AddMediaRecords(mediaSet.GetMediaRecords());
      }
    }

    private void DownloadMediaSets()
    {
      // The flag is raised before the lookups start, so the first Update waits on them.
      _downloadingMediaSets = true;

      _mediaWaitEvents = LoadBookMedia();
    }

    private void OnPageTurning(object sender, PageTurnedEventArgs pageTurnedEventArgs)
    {
      // Uses the destination page from the event arguments, which can differ from CurrentPage
      // while the turn is under way.
      ShowValidPageTurnIndicatorsForPage(pageTurnedEventArgs.SelectedPage);
    }

    /// <summary>
    /// Hides the forward indicator on the highest available page and the back indicator on the
    /// lowest, showing the others. Only the directions allowed by PageTurnDirections are affected.
    /// A limit holding a single page hides every indicator.
    /// </summary>
    private void ShowValidPageTurnIndicatorsForPage(int selectedPage)
    {
      // For example, with limit {4} the book cannot turn, so both directions are hidden.
      if (_limitToPages.Length == 1)
      {
        _HidePageTurnIndicators();
        return;
      }
      
      // Before the download finishes, Highest/LowestAvailablePage are -1, so no branch matches and
      // nothing changes.
      if (selectedPage == HighestAvailablePage)
      {
        // For example, with no limit, the cover visible and ten pages: on page 10 the forward
        // indicator hides and back shows, on page 5 both show, and on page 0 back hides and
        // forward shows. A page outside the available range changes nothing.
        if ((PageTurnDirections & PageTurnDirections.Forward) == PageTurnDirections.Forward)
        {
          _HidePageTurnIndicators(PageTurnDirections.Forward);
        }

        if ((PageTurnDirections & PageTurnDirections.Back) == PageTurnDirections.Back)
        {
          _ShowPageTurnIndicators(PageTurnDirections.Back);
        }
      }
      else if (selectedPage > LowestAvailablePage && selectedPage < HighestAvailablePage)
      {
        if ((PageTurnDirections & PageTurnDirections.Forward) == PageTurnDirections.Forward)
        {
          _ShowPageTurnIndicators(PageTurnDirections.Forward);
        }

        if ((PageTurnDirections & PageTurnDirections.Back) == PageTurnDirections.Back)
        {
          _ShowPageTurnIndicators(PageTurnDirections.Back);
        }
      }
      else if (selectedPage == LowestAvailablePage)
      {
        if ((PageTurnDirections & PageTurnDirections.Back) == PageTurnDirections.Back)
        {
          _HidePageTurnIndicators(PageTurnDirections.Back);
        }

        if ((PageTurnDirections & PageTurnDirections.Forward) == PageTurnDirections.Forward)
        {
          _ShowPageTurnIndicators(PageTurnDirections.Forward);
        }
      }
    }

    /// <summary>
    /// Runs every frame until the book is created, then only when a relayout is pending. It
    /// advances a staged pipeline: media sets, then pages, then page turn indicators, then the
    /// glossary. Each stage returns early while its wait events are unfinished, so one stage may
    /// span many frames. The flags are checked in order in a single pass, so stages whose work is
    /// already done can cascade within the same frame.
    /// </summary>
    protected override void Update()
    {
      // After the first successful open, only a relayout (set when indicators are recreated)
      // brings execution past this point.
      if (_bookCreated && !_isLayoutNeeded)
      {
        return;
      }

      lock (_lockObject)
      {
        // Stage 1 waits until every media lookup has finished.
        if (_downloadingMediaSets)
        {
          if (_mediaWaitEvents != null && _mediaWaitEvents.Any(mediaWaitEvent => !mediaWaitEvent.IsFinished))
            return;

          _downloadingMediaSets = false;
          _creatingPages = true;
        }

        if (_creatingPages)
        {
          // Stage 2 creates the cover when it is visible.
          if ((PageVisibilityOptions & PageVisibilityOptions.Cover) == PageVisibilityOptions.Cover)
          {
            // create cover page
            _pageLoadWaitEvents.Add(DownloadPage(Cover));
          }

          // Pages 1..PageCount are created only when free forward navigation is allowed. Otherwise
          // only the cover (if enabled) is created here, and _TurnToPage creates other pages on
          // demand.
          if ((PageVisibilityOptions & PageVisibilityOptions.WithFreedomOfNextPage) == PageVisibilityOptions.WithFreedomOfNextPage)
          {
            for (int pageNumber = FirstPage; pageNumber <= PageCount; pageNumber++)
            {
              // create normal pages
              _pageLoadWaitEvents.Add(DownloadPage(pageNumber));
            }
          }

          _creatingPages = false;
          _downloadingPages = true;
        }

        if (_downloadingPages)
        {
          // Stage 3 waits for the created pages. When no pages were created, this stage passes at
          // once.
          if (_pageLoadWaitEvents != null && _pageLoadWaitEvents.Any(pageLoadWaitEvent => !pageLoadWaitEvent.IsFinished))
            return;

          _downloadingPages = false;
          _creatingPageTurnIndicators = true;
          // The glossary stage is armed only when glossary words were enabled while the media sets
          // were being loaded. Otherwise the glossary stages are skipped entirely.
          _creatingGlossary = _enableGlossaryWords;
        }

        if (_creatingPageTurnIndicators)
        {
          // Stage 4 recreates the indicator graphics, and their wait events join the shared list.
          _pageTurnIndicatorWaitEvents.AddRange(DownloadPageTurnIndicators());

          _creatingPageTurnIndicators = false;
          _downloadingPageTurnIndicators = true;
        }

        if (_downloadingPageTurnIndicators)
        {
          if (_pageTurnIndicatorWaitEvents != null && _pageTurnIndicatorWaitEvents.Any(pageTurnIndicatorWaitEvent => !pageTurnIndicatorWaitEvent.IsFinished))
            return;

          _downloadingPageTurnIndicators = false;
        }

        if (_creatingGlossary)
        {
          // Stage 5 creates the glossary and starts its download. It needs the merged media set,
          // which is complete by this point.
          SetUpGlossary();
          _createGlossaryWaitEvent = DownloadGlossary();
          _creatingGlossary = false;
          _downloadingGlossary = true;
        }

        if (_downloadingGlossary)
        {
          if (_createGlossaryWaitEvent != null && !_createGlossaryWaitEvent.IsFinished)
            return;

          _downloadingGlossary = false;
        }

        // Even after every stage flag is cleared, layout and opening wait until IsDownloaded
        // agrees that all wait events have finished.
        if (!IsDownloaded)
          return;

        if (_isLayoutNeeded)
        {
          // Layout runs the first time because DownloadPageTurnIndicators set the flag, and again
          // after any later recreation.
          Layout();
        }

        // OpenBook runs once. Later passes that a relayout triggers only call Layout.
        if (!_bookCreated)
        {
          // open book
          OpenBook();
          _bookCreated = true;
        }
      }
    }

    /// <summary>
    /// Positions indicators on an 800-wide, 600-tall area. Forward ones are flush right (x = 800 -
    /// width), back ones sit at the origin, and the arrows sit ArrowBuffer in from each edge at y
    /// 300. It then wraps the indicators into book items.
    /// </summary>
    private void Layout()
    {
      //We want to do nothing when the components aren't downloaded.
      if (!IsDownloaded)
        return;

      // layout page turn indicators
      _forwardButtonPageTurnIndicatorGraphic.Location = new Point(800 - _forwardButtonPageTurnIndicatorGraphic.NaturalWidth, 0);
      // For example, a forward graphic with a natural width of 120 lands at x 680, so its right
      // edge meets x 800.
      _backButtonPageTurnIndicatorGraphic.Location = Point.Origin;
      _forwardCurlPageTurnIndicatorGraphic.Location = new Point(800 - _forwardCurlPageTurnIndicatorGraphic.NaturalWidth, 0);
      _backCurlPageTurnIndicatorGraphic.Location = Point.Origin;
      _forwardCurlMaskPageTurnIndicatorGraphic.Location = new Point(800 - _forwardCurlMaskPageTurnIndicatorGraphic.NaturalWidth, 0);
      _backCurlMaskPageTurnIndicatorGraphic.Location = Point.Origin;
      _forwardRectanglePageTurnIndicatorRect.Location = new Point(800 - _forwardRectanglePageTurnIndicatorRect.NaturalWidth, 0);
      _backRectanglePageTurnIndicatorRect.Location = Point.Origin;

      _forwardArrowPageTurnIndicatorGraphic.CenterRegPoint(false, true, false);
      _backArrowPageTurnIndicatorGraphic.CenterRegPoint(false, true, false);
      _fingerSwipePageTurnIndicatorGraphic.CenterRegPoint(false, true, false);

      // For example, the forward arrow goes to (760, 300), the back arrow to (40, 300) and the
      // finger swipe to (400, 300).
      _forwardArrowPageTurnIndicatorGraphic.Location = new Point(800 - ArrowBuffer, 300);
      _backArrowPageTurnIndicatorGraphic.Location = new Point(ArrowBuffer, 300);
      _fingerSwipePageTurnIndicatorGraphic.Location = new Point(400, 300);


      // Each Layout makes a new wrapper for every item, replacing the entries that
      // DownloadPageTurnIndicators nulled, and each wrapper sits at TopZIndex above all pages.
      _bookItems[ForwardButtonPageTurnString] = new GraphicPageTurnIndicator(_forwardButtonPageTurnIndicatorGraphic, TopZIndex);
      _bookItems[BackButtonPageTurnString] = new GraphicPageTurnIndicator(_backButtonPageTurnIndicatorGraphic, TopZIndex);
      _bookItems[ForwardCurlPageTurnString] = new GraphicPageTurnIndicator(_forwardCurlPageTurnIndicatorGraphic, TopZIndex);
      _bookItems[BackCurlPageTurnString] = new GraphicPageTurnIndicator(_backCurlPageTurnIndicatorGraphic, TopZIndex);
      _bookItems[ForwardCurlMaskPageTurnString] = new GraphicPageTurnIndicator(_forwardCurlMaskPageTurnIndicatorGraphic, TopZIndex);
      _bookItems[BackCurlMaskPageTurnString] = new GraphicPageTurnIndicator(_backCurlMaskPageTurnIndicatorGraphic, TopZIndex);
      _bookItems[ForwardArrowPageTurnString] = new GraphicPageTurnIndicator(_forwardArrowPageTurnIndicatorGraphic, TopZIndex);
      _bookItems[BackArrowPageTurnString] = new GraphicPageTurnIndicator(_backArrowPageTurnIndicatorGraphic, TopZIndex);
      _bookItems[ForwardRectanglePageTurnString] = new RectanglePageTurnIndicator(_forwardRectanglePageTurnIndicatorRect, TopZIndex);
      _bookItems[BackRectanglePageTurnString] = new RectanglePageTurnIndicator(_backRectanglePageTurnIndicatorRect, TopZIndex);
      _bookItems[FingerSwipePageTurnString] = new GraphicPageTurnIndicator(_fingerSwipePageTurnIndicatorGraphic, TopZIndex);
      // Refreshes for the lowest available page rather than CurrentPage.
      ShowValidPageTurnIndicatorsForPage(LowestAvailablePage);
      _isLayoutNeeded = false;
    }

    /// <summary>
    /// Only the PageTurned handler is removed from the page turn action.
    /// </summary>
    public override void Dispose()
    {
      // Disposes the glossary, every created page, every indicator item and the container, then
      // the base class.
      _pageTurnAction.PageTurned -= PageTurnActionPageTurned;
      if(_glossaryComponent != null)
        _glossaryComponent.Dispose();

      foreach (IPage page in _pages.Values)
      {
        page.Dispose();
      }

      foreach (BookItem bookItem in _bookItems.Values)
      {
        bookItem.Dispose();
      }

      BookContainer.Dispose();

      base.Dispose();
    }

    /// <summary>
    /// True only when every media, page and indicator wait event has finished, plus the glossary
    /// when it is enabled. Empty page or indicator lists count as finished, because All() on an
    /// empty sequence returns true.
    /// </summary>
    public bool IsDownloaded
    {
      get
      {
        bool downloadGlossary;
        if (_enableGlossaryWords)
        {
          // With glossary words on, a glossary wait event that has not been created yet counts as
          // unfinished.
          downloadGlossary = _createGlossaryWaitEvent != null && _createGlossaryWaitEvent.IsFinished;
        }
        else
        {
          downloadGlossary = true;
        }
        // Until DownloadMediaSets has assigned _mediaWaitEvents, this returns false.
        return ( _mediaWaitEvents != null && _mediaWaitEvents.All(mediaWaitEvent => mediaWaitEvent.IsFinished) &&
               _pageLoadWaitEvents != null && _pageLoadWaitEvents.All(pageWaitEvent => pageWaitEvent.IsFinished) &&
               _pageTurnIndicatorWaitEvents != null && _pageTurnIndicatorWaitEvents.All(pageTurnIndicatorWaitEvent => pageTurnIndicatorWaitEvent.IsFinished) && downloadGlossary );
      }
    }

    public DownloadWaitEvent Download()
    {
      return new DownloadWaitEvent(this);
    }

    public IMediaElementLoader MediaElementLoader
    {
      get { throw new NotImplementedException(); }
    }

    /// <summary>
    /// X, Y, ZIndex, Location, Visible, Width and Height all read and write BookContainer.
    /// </summary>
    public double X
    {
      get
      {
        return BookContainer.X;
      }
      set
      {
        BookContainer.X = value;
      }
    }

    public double Y
    {
      get
      {
        return BookContainer.Y;
      }
      set
      {
        BookContainer.Y = value;
      }
    }

    public int ZIndex
    {
      get
      {
        return BookContainer.ZIndex;
      }
      set
      {
        BookContainer.ZIndex = value;
      }
    }

    public Point Location
    {
      get
      {
        return BookContainer.Location;
      }
      set
      {
        BookContainer.Location = value;
      }
    }
    public bool Visible
    {
      get
      {
        return BookContainer.Visible;
      }
      set
      {
        BookContainer.Visible = value;
      }
    }

    public double Width
    {
      get
      {
        return BookContainer.Width;
      }
      set
      {
        BookContainer.Width = value;
      }
    }

    public double Height
    {
      get
      {
        return BookContainer.Height;
      }
      set
      {
        BookContainer.Height = value;
      }
    }
    
    public void ChangeParentTo(ISprite parent)
    {
      // Moves the book's container, and with it every child, to the new parent.
      BookContainer.ChangeParentTo(parent, false);
    }

    /// <summary>
    /// The operations that PageTurnIndicatorOperations dispatches to the current style's
    /// indicators.
    /// </summary>
    private enum PageTurnOperations
    {
      Show,
      Hide,
      StartFlashing,
      StopFlashing,
      Highlight,
      Unhighight,
      Enable,
      Disable,
    }
  }
}
