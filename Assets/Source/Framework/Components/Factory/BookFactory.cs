/*
 * Builds books from a dataset number and page, segment and page number options, handing each new
 * book the services the factory received at construction. BookFactoryForTest swaps in BookForTest,
 * whose getters read the base book's protected data, pages, container and stored page turn
 * indicators when called. Indicators handed to tests are wrapped in small graphic or rectangle
 * test types that report the wrapped sprite's screen location. PageForTest reports its screen
 * location from its background sprite instead of the base page.
 */
using Imagine.Activities;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Assets.Source.Framework.Components.Implementation;

namespace Assets.Source.Framework.Components.Factory
{
    /// <summary>
    /// Builds books wired to the shared set of factories and services passed in at construction.
    /// </summary>
    public class BookFactory : IBookFactory
    {
        /// <summary>
        /// Fields are protected so the test factory can hand exactly the same services to
        /// BookForTest without storing them a second time.
        /// </summary>
        protected readonly IGlossaryComponentFactory _glossaryComponentFactory;
        protected readonly IDynamicDataProvider _dynamicDataProvider;
        protected readonly IMediaSetFactory _mediaSetFactory;
        protected readonly IGraphicFactory _graphicFactory;
        protected readonly ISelectableTextFactory _selectableTextFactory;
        protected readonly IAudioFactory _audioFactory;
        protected readonly IAudioManager _audioManager;
        protected readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
        protected readonly IRectangleFactory _rectangleFactory;
        protected readonly ITextFactory _textFactory;
        protected readonly IDateTime _dateTime;
        protected readonly ILogger _logger;
        protected readonly GameObjectBase _gameObject;

        /// <summary>
        /// Each argument is stored as given with no null checks here, so a null service is passed
        /// on unchanged to every book this factory creates.
        /// </summary>
        public BookFactory(GameObjectBase gameObject, ILogger logger, IGlossaryComponentFactory glossaryComponentFactory, IDynamicDataProvider dynamicDataProvider,
            IMediaSetFactory mediaSetFactory, IGraphicFactory graphicFactory, ISelectableTextFactory selectableTextFactory, IAudioFactory audioFactory, IAudioManager audioManager, IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory, IDateTime dateTime)
        {
            _gameObject = gameObject;
            _logger = logger;
            _glossaryComponentFactory = glossaryComponentFactory;
            _dynamicDataProvider = dynamicDataProvider;
            _mediaSetFactory = mediaSetFactory;
            _graphicFactory = graphicFactory;
            _selectableTextFactory = selectableTextFactory;
            _audioFactory = audioFactory;
            _audioManager = audioManager;
            _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
            _rectangleFactory = rectangleFactory;
            _textFactory = textFactory;
            _dateTime = dateTime;
        }

        /// <summary>
        /// Every call builds a separate Book and nothing is cached; displayPageNumbers defaults to
        /// true when the caller leaves it out.
        /// </summary>
        public IBook Create(int dataset, BookOperations bookOperations, PageVisibilityOptions pageVisibilityOptions, BookSegment bookSegment, bool displayPageNumbers = true)
        {
            // Book takes the glossary factory after the audio sync highlighter factory, unlike
            // this factory's constructor, so any change to Book's parameter order must be matched
            // here.
            var book = new Implementation.Book(dataset, _gameObject, _logger, _dynamicDataProvider, _mediaSetFactory,
                _graphicFactory, _selectableTextFactory, _audioFactory, _audioManager, _audioSyncHighlighterFactory, _glossaryComponentFactory, _rectangleFactory, _textFactory, _dateTime,
                bookOperations, pageVisibilityOptions, bookSegment, displayPageNumbers);
            return book;
        }
    }

    /// <summary>
    /// Test variant whose Create builds a BookForTest; because Create is hidden with new, callers
    /// get it only through this type or its own interface mapping.
    /// </summary>
    public class BookFactoryForTest : BookFactory, IBookFactory
    {
        /// <summary>
        /// Adds no state of its own and forwards every argument to BookFactory in the same order.
        /// </summary>
        public BookFactoryForTest(GameObjectBase gameObject, ILogger logger, IGlossaryComponentFactory glossaryComponentFactory, IDynamicDataProvider dynamicDataProvider,
            IMediaSetFactory mediaSetFactory, IGraphicFactory graphicFactory, ISelectableTextFactory selectableTextFactory, IAudioFactory audioFactory, IAudioManager audioManager, IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory, IDateTime dateTime) : base(gameObject, logger, glossaryComponentFactory, dynamicDataProvider, mediaSetFactory,
                graphicFactory, selectableTextFactory, audioFactory, audioManager, audioSyncHighlighterFactory, rectangleFactory, textFactory, dateTime)
        {
        }

        /// <summary>
        /// displayPageNumbers is accepted but not handed on, so test books get the Book
        /// constructor's default for it.
        /// </summary>
        public new IBook Create(int dataset, BookOperations bookOperations, PageVisibilityOptions pageVisibilityOptions, BookSegment bookSegment, bool displayPageNumbers = true)
        {
            // Each call builds a separate BookForTest, and because it implements IBookForTest, a
            // test holding the returned IBook can cast it to reach the test getters.
            var book = new BookForTest(dataset, _gameObject, _logger, _dynamicDataProvider, _mediaSetFactory,
                _graphicFactory, _selectableTextFactory, _audioFactory, _audioManager, _audioSyncHighlighterFactory, _glossaryComponentFactory, _rectangleFactory, _textFactory, _dateTime,
                bookOperations, pageVisibilityOptions, bookSegment);
            return book;
        }
    }

    /// <summary>
    /// Book that exposes its internal data, pages, container and page turn indicators to automated
    /// tests.
    /// </summary>
    public class BookForTest : Implementation.Book, IBookForTest
    {
        /// <summary>
        /// Arguments go to Book in the order Book declares them, so this list has to follow any
        /// change to Book's constructor.
        /// </summary>
        public BookForTest(int dataset, GameObjectBase gameObject, ILogger logger, IDynamicDataProvider dynamicDataProvider, IMediaSetFactory mediaSetFactory,
            IGraphicFactory graphicFactory, ISelectableTextFactory selectableTextFactory, IAudioFactory audioFactory, IAudioManager audioManager, IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IGlossaryComponentFactory glossaryComponentFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory, IDateTime dateTime, BookOperations bookOperations, PageVisibilityOptions pageVisibilityOptions, BookSegment bookSegment)
            : base(
            dataset, gameObject, logger, dynamicDataProvider, mediaSetFactory, graphicFactory, selectableTextFactory, audioFactory, audioManager, audioSyncHighlighterFactory, glossaryComponentFactory, rectangleFactory, textFactory, dateTime, bookOperations, pageVisibilityOptions, bookSegment)
        {
        }

        /// <summary>
        /// Exposes the base book's _bookData field read-only; there is no setter.
        /// </summary>
        public QuaviTix.DynamicDataPOCOs.BookData BookData
        {
            get { return _bookData; }
        }

        public IGlossaryComponentForTest GlossaryComponent
        {
            // Null when the glossary component was not built by the test glossary factory.
            get { return base.GlossaryComponent as IGlossaryComponentForTest; }
        }

        /// <summary>
        /// Returns the book's own dictionary object, so anything a test adds to or removes from it
        /// also changes the book's pages.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, Imagine.Interface.Framework.IPage> Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// Reads through BookContainer on every access rather than keeping a reference, so it
        /// reflects the container's parent at the moment it is read.
        /// </summary>
        public Imagine.Interface.Sprites.ISprite Parent
        {
            get { return BookContainer.ParentSprite; }
        }

        /// <summary>
        /// Reports the container's location, not the location of any single page.
        /// </summary>
        public QuaviTix.Point ScreenLocation
        {
            get { return BookContainer.ScreenLocation; }
        }

        /// <summary>
        /// Wraps the current forward indicator in a fresh test wrapper on each read; returns null
        /// for missing or other indicator types.
        /// </summary>
        public IPageTurnIndicatorForTest ForwardPageTurnIndicator
        {
            get
            {
                // The base indicator is read once, so both type checks and the wrapper below work
                // on the same object.
                var indicator = base.ForwardPageTurnIndicator;
                if (indicator != null)
                {
                    // Exact type comparison, so subclasses of the indicator types fall through and
                    // give null.
                    if (indicator.GetType() == typeof(GraphicPageTurnIndicator))
                    {
                        // Item is cast with as, so an Item that is not an IGraphic reaches the
                        // wrapper as null instead of throwing here.
                        return new GraphicPageTurnIndicatorForTest(indicator.Item as Imagine.Interface.Sprites.IGraphic);
                    }
                    // Same exact type rule as above: a subclass of RectanglePageTurnIndicator does
                    // not match and falls through.
                    if (indicator.GetType() == typeof(RectanglePageTurnIndicator))
                    {
                        return new RectanglePageTurnIndicatorForTest(indicator.Item as Imagine.Interface.Sprites.IRectangleSprite);
                    }
                }
                // Reached both when no forward indicator exists and when it is of neither expected
                // type, so a null result does not tell these cases apart.
                return null;
            }
        }

        /// <summary>
        /// Mirrors the forward getter on base.BackPageTurnIndicator, so the two getters need to
        /// change together.
        /// </summary>
        public IPageTurnIndicatorForTest BackPageTurnIndicator
        {
            get
            {
                var indicator = base.BackPageTurnIndicator;

                if (indicator != null)
                {
                    if (indicator.GetType() == typeof(GraphicPageTurnIndicator))
                    {
                        return new GraphicPageTurnIndicatorForTest(indicator.Item as Imagine.Interface.Sprites.IGraphic);
                    }
                    if (indicator.GetType() == typeof(RectanglePageTurnIndicator))
                    {
                        return new RectanglePageTurnIndicatorForTest(indicator.Item as Imagine.Interface.Sprites.IRectangleSprite);
                    }
                }
                return null;
            }
        }

        public IPageTurnIndicatorForTest FingerSwipePageTurnIndicator
        {
            // Each of these getters throws if the key is absent, and throws a null reference if
            // the stored item is not a graphic indicator.
            get { return new GraphicPageTurnIndicatorForTest((_bookItems[FingerSwipePageTurnString] as GraphicPageTurnIndicator).GraphicItem); }
        }

        public IPageTurnIndicatorForTest ForwardButtonPageTurnIndicator
        {
            get { return new GraphicPageTurnIndicatorForTest((_bookItems[ForwardButtonPageTurnString] as GraphicPageTurnIndicator).GraphicItem); }
        }

        public IPageTurnIndicatorForTest BackButtonPageTurnIndicator
        {
            get { return new GraphicPageTurnIndicatorForTest((_bookItems[BackButtonPageTurnString] as GraphicPageTurnIndicator).GraphicItem); }
        }

        public IPageTurnIndicatorForTest ForwardCurlPageTurnIndicator
        {
            get { return new GraphicPageTurnIndicatorForTest((_bookItems[ForwardCurlPageTurnString] as GraphicPageTurnIndicator).GraphicItem); }
        }

        public IPageTurnIndicatorForTest BackCurlPageTurnIndicator
        {
            get { return new GraphicPageTurnIndicatorForTest((_bookItems[BackCurlPageTurnString] as GraphicPageTurnIndicator).GraphicItem); }
        }

        public IPageTurnIndicatorForTest ForwardCurlMaskPageTurnIndicator
        {
            get { return new GraphicPageTurnIndicatorForTest((_bookItems[ForwardCurlMaskPageTurnString] as GraphicPageTurnIndicator).GraphicItem); }
        }

        public IPageTurnIndicatorForTest BackCurlMaskPageTurnIndicator
        {
            get { return new GraphicPageTurnIndicatorForTest((_bookItems[BackCurlMaskPageTurnString] as GraphicPageTurnIndicator).GraphicItem); }
        }

        /// <summary>
        /// The same arrow key is read by ForwardRectPageTurnIndicator below; only one of the two
        /// getters can succeed, depending on which indicator type was stored under that key.
        /// </summary>
        public IPageTurnIndicatorForTest ForwardArrowPageTurnIndicator
        {
            get { return new GraphicPageTurnIndicatorForTest((_bookItems[ForwardArrowPageTurnString] as GraphicPageTurnIndicator).GraphicItem); }
        }

        public IPageTurnIndicatorForTest BackArrowPageTurnIndicator
        {
            get { return new GraphicPageTurnIndicatorForTest((_bookItems[BackArrowPageTurnString] as GraphicPageTurnIndicator).GraphicItem); }
        }

        public IPageTurnIndicatorForTest ForwardRectPageTurnIndicator
        {
            // Uses the arrow key, expecting a rectangle indicator stored there; a graphic arrow
            // indicator makes the cast null and the getter throw.
            get { return new RectanglePageTurnIndicatorForTest((_bookItems[ForwardArrowPageTurnString] as RectanglePageTurnIndicator).RectangleItem); }
        }

        /// <summary>
        /// Uses the back arrow key with the same rule as the forward rectangle getter: it throws
        /// unless a rectangle indicator was stored there.
        /// </summary>
        public IPageTurnIndicatorForTest BackRectPageTurnIndicator
        {
            get { return new RectanglePageTurnIndicatorForTest((_bookItems[BackArrowPageTurnString] as RectanglePageTurnIndicator).RectangleItem); }
        }

        /// <summary>
        /// Makes the base ChangeParentTo reachable through the test interface.
        /// </summary>
        public void ChangeParentTo(Imagine.Interface.Sprites.ISprite parent)
        {
            // Calling through base reaches the base implementation directly, so this public method
            // does not call itself.
            base.ChangeParentTo(parent);
        }
    }

    /// <summary>
    /// Lets tests treat a bare graphic sprite as a page turn indicator and read where it sits on
    /// screen.
    /// </summary>
    public class GraphicPageTurnIndicatorForTest : GraphicPageTurnIndicator, IPageTurnIndicatorForTest
    {
        /// <summary>
        /// Passes 0 as the second base constructor argument for every test wrapper.
        /// </summary>
        public GraphicPageTurnIndicatorForTest(Imagine.Interface.Sprites.IGraphic pageTurnIndicator) : base(pageTurnIndicator, 0) { }

        /// <summary>
        /// Reads the wrapped sprite's location on each access, so it follows the sprite after it
        /// moves.
        /// </summary>
        public QuaviTix.Point ScreenLocation
        {
            get { return Item.ScreenLocation; }
        }
    }

    /// <summary>
    /// Rectangle counterpart of the graphic wrapper, also passing 0 as the second base constructor
    /// argument.
    /// </summary>
    public class RectanglePageTurnIndicatorForTest : RectanglePageTurnIndicator, IPageTurnIndicatorForTest
    {
        public RectanglePageTurnIndicatorForTest(Imagine.Interface.Sprites.IRectangleSprite pageTurnIndicator) : base(pageTurnIndicator, 0) { }

        /// <summary>
        /// Reads the wrapped rectangle's location on each access, like the graphic wrapper.
        /// </summary>
        public QuaviTix.Point ScreenLocation
        {
            get { return Item.ScreenLocation; }
        }
    }

    /// <summary>
    /// Page whose screen location is taken from its background sprite rather than the base page.
    /// </summary>
    public class PageForTest : Implementation.Page
    {
        /// <summary>
        /// Forwards every argument unchanged, so a PageForTest is built exactly like a base page.
        /// </summary>
        public PageForTest(GameObjectBase gameObject, ILogger logger, QuaviTix.DynamicDataPOCOs.PageData pageData,
            Imagine.Interface.Media.IMediaSet mediaSet, Imagine.Interface.Factory.IGraphicFactory graphicFactory,
            Imagine.Interface.Factory.ISelectableTextFactory selectableText, Imagine.Interface.Factory.IAudioFactory audioFactory, IAudioManager audioManager, IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory, bool allWordsClickable, Imagine.Interface.Sprites.ISprite parent, int numPagesInBook)
            : base(gameObject, logger, pageData, mediaSet, graphicFactory, selectableText, audioFactory, audioManager, audioSyncHighlighterFactory, rectangleFactory, textFactory, allWordsClickable, parent, numPagesInBook)
        {
        }

        /// <summary>
        /// Because new hides rather than overrides, code holding this object as an
        /// Implementation.Page gets the base page's location, not the background's.
        /// </summary>
        new public QuaviTix.Point ScreenLocation
        {
            // Reads Background on each access, so the result follows the background sprite
            // wherever it is placed.
            get { return Background.ScreenLocation; }
        }
    }
}
