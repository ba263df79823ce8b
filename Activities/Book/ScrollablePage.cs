/*
 * Shows a book page that switches between a small thumbnail and an enlarged view. The constructor
 * parents the close button and drop shadow to the background image and builds a translucent dim
 * overlay and a border frame. Init then disables the page's text, wires presses and starts the
 * page as a thumbnail. A press on the background raises PagePressed, and a press on the dim or the
 * close button raises PageClosed, leaving any size change to the listener. A page-number label,
 * made only for positive page numbers, is moved alongside the background by Location and SlideTo.
 */
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;

namespace Imagine.Activities.Book
{
    public class ScrollablePage : Page
    {
        public delegate void PageEventHandler(Object sender, EventArgs args);

        public const int SMALL_WIDTH = 120;
        public const int SMALL_HEIGHT = 90;

        public const int LARGE_WIDTH = 640;
        public const int LARGE_HEIGHT = 480;

        /// <summary>
        /// Thumbnails sit on layer 15 and the enlarged page on 20, with the dim just under it at
        /// 19; -1 puts a sprite beneath the others.
        /// </summary>
        public const int PAGE_LAYER = 15;
        public const int LARGE_PAGE_LAYER = 20;
        public const int HIDDEN_LAYER = -1;

        public enum Size
        {
            THUMB = 0,
            MEDIUM = 1,
            LARGE = 2
        }

        public Size PageSize { get; private set; }

        public IButtonSprite GcloseButton { get { return _closeButton; } }
        public ISprite GBackgroundImage { get {return BackgroundImage;} } 

        /// <summary>
        /// Offset of the page-number label from the page's top-left corner; Location and SlideTo
        /// move the label separately to keep this offset.
        /// </summary>
        private readonly Point _pageNumberLocation = new Point(54, 96);

        private readonly ITextFactory _textFactory;
        private readonly IButtonSprite _closeButton;
        private readonly IRectangleSprite _border;
        private readonly IRectangleSprite _dim;
        private IText _pageNumber;
        private readonly IGraphic _dropShadow;
        private readonly bool _centerCloseButtonOnCorner;

        private PageEventHandler _pagePressed;
        private PageEventHandler _pageClosed;

        public event PageEventHandler PagePressed
        {
            add
            {
                _pagePressed += value;
            }
            remove
            {
                _pagePressed -= value;
            }
        }

        public event PageEventHandler PageClosed
        {
            add
            {
                _pageClosed += value;
            }
            remove
            {
                _pageClosed -= value;
            }
        }

        public ScrollablePage(Activity activity, int pageNumber, IGraphic backgroundImage, IButtonSprite closeButton, IGraphic dropShadow, 
            List<IReadable> readablePageElements, List<PageElement> visiblePageElements = null, bool centerCloseButtonOnCorner = false) 
            : base (activity, pageNumber, backgroundImage, readablePageElements, visiblePageElements)
        {
            _closeButton = closeButton;
            _closeButton.ChangeParentTo(BackgroundImage);
            _closeButton.ZIndex = 1;
            _closeButton.Location = SpriteConstants.OffscreenLocation;
            _centerCloseButtonOnCorner = centerCloseButtonOnCorner;

            _dropShadow = dropShadow;
            dropShadow.ChangeParentTo(BackgroundImage);
            dropShadow.Location = new Point(0, 0);
            dropShadow.RegPoint = new Point(4, 4);

            _textFactory = activity.Factory.TextFactory;

            // The dim covers the default page size at the origin with alpha 175 of 255, darkening
            // what lies behind the enlarged page; it starts hidden on layer -1.
            _dim =  activity.InitializeRectangleSprite(null);
            _dim.SetColor(new Color(0, 0, 0, 175));
            _dim.Width = DefaultPageWidth;
            _dim.Height = DefaultPageHeight;
            _dim.Location = new Point(0, 0);
            _dim.ZIndex = HIDDEN_LAYER;

            // The border is 4 pixels larger than the 640x480 large size and offset by -2, which
            // leaves a 2-pixel frame on every side.
            _border = activity.InitializeRectangleSprite(BackgroundImage);
            _border.SetColor(new Color(70, 179, 186));
            _border.Width = LARGE_WIDTH + 4;
            _border.Height = LARGE_HEIGHT + 4;
            _border.Location = new Point(-2, -2);
            _border.ZIndex = HIDDEN_LAYER;

            // Init must run after the fields above are set, because it wires their Pressed events
            // and calls ShowThumbSize.
            Init();
        }

        private void Init()
        {
            if (_pageNumber == null)
            {
                InitPageNumber();
            }

            // Text starts disabled. Enable and Disable below leave text elements alone, so only
            // the IncludingTextElements variants change this state.
            foreach (IText text in GetPageText())
            {
                text.Disable();
            }

            BackgroundImage.Location = Location;
            BackgroundImage.ZIndex = PAGE_LAYER;

            // These lambdas call the delegates only when a PagePressed or PageClosed handler is
            // attached.
            BackgroundImage.Pressed += (sender, args) => { var handler = _pagePressed; if (handler != null) handler(this, args); };
            BackgroundImage.Enable();

            // Both the dim and the close button close the page, so a press outside the enlarged
            // page acts like the button.
            _dim.Pressed += (sender, args) => { var handler = _pageClosed; if (handler != null) handler(this, args); };
            _closeButton.Pressed += (sender, args) => { var handler = _pageClosed; if (handler != null) handler(this, args); };

            _dim.Enable();
            _closeButton.Enable();

            ShowThumbSize();
        }

        /// <summary>
        /// No label is created for page numbers of 0 or less, which is why other members check
        /// _pageNumber for null or test PageNumber &gt; 0.
        /// </summary>
        private void InitPageNumber()
        {
            if (PageNumber > 0)
            {
                _pageNumber = _textFactory.Create("", null);
                _pageNumber.SetText(PageNumber + "");
                _pageNumber.FontSize = 15;
                _pageNumber.SetColor(Colors.Black);
            }
        }

        /// <summary>
        /// Collects the visible text of every TextPageElement, in element order; other element
        /// types are ignored.
        /// </summary>
        public List<IText> GetPageText()
        {
            var text = new List<IText>();

            foreach (PageElement pageElement in Elements)
            {
                if (pageElement is TextPageElement)
                {
                    var textPageElement = pageElement as TextPageElement;
                    var visibleText = textPageElement.VisibleElement as IText;

                    text.Add(visibleText);
                }
            }

            return text;
        }


        public Point Location
        {
            get { return BackgroundImage.Location; }
            set
            {
                // Moves the label too, keeping it at _pageNumberLocation from the page's corner.
                BackgroundImage.Location = value;

                if (_pageNumber != null)
                {
                    _pageNumber.Location = value.Add(_pageNumberLocation);
                }
            }
        }

        public bool Visible
        {
            get { return BackgroundImage.Visible; }
            set
            {
                if (value)
                {
                    foreach (PageElement pageElement in Elements)
                    {
                        pageElement.Visible = true;
                    }
                    BackgroundImage.Visible = true;
                }
                else
                {
                    foreach (PageElement pageElement in Elements)
                    {
                        pageElement.Visible = false;
                    }
                    BackgroundImage.Visible = false;
                }
            }
        }

        public bool PageNumberVisible
        {
            // Reads false when the page has no label, and setting it then does nothing.
            get { return _pageNumber != null && _pageNumber.Visible; }
            set
            {
                if (_pageNumber != null)
                {
                    _pageNumber.Visible = value;
                }
            }
        }

        public int ZIndex
        {
            get { return BackgroundImage.ZIndex; }
            set{ BackgroundImage.ZIndex = value; }
        }

        /// <summary>
        /// Text elements are skipped so the state set in Init remains; EnableIncludingTextElements
        /// enables them as well.
        /// </summary>
        public override void Enable()
        {
            IsEnabled = true;

            foreach (PageElement pageElement in Elements)
            {
                if ((pageElement is TextPageElement) == false)
                {
                    pageElement.Enable();
                }
            }

            BackgroundImage.Enable();
        }

        public void EnableIncludingTextElements()
        {
            IsEnabled = true;

            foreach (PageElement pageElement in Elements)
            {
                pageElement.Enable();
            }

            BackgroundImage.Enable();
        }

        /// <summary>
        /// As with Enable, text elements keep their state; DisableIncludingTextElements reaches
        /// them too.
        /// </summary>
        public override void Disable()
        {
            IsEnabled = false;

            foreach (PageElement pageElement in Elements)
            {
                if ((pageElement is TextPageElement) == false)
                {
                    pageElement.Disable();
                }
            }

            BackgroundImage.Disable();
        }

        public void DisableIncludingTextElements()
        {
            IsEnabled = false;

            foreach (PageElement pageElement in Elements)
            {
                pageElement.Disable();
            }

            BackgroundImage.Disable();
        }

        public void DisableCloseButton()
        {
            _closeButton.Disable();
        }

        public void EnableCloseButton()
        {
            _closeButton.Enable();
        }

        public void ShowThumbSize()
        {
            PageSize = Size.THUMB;

            // PageNumber > 0 is the same condition under which InitPageNumber made the label, so
            // the label exists here.
            if (PageNumber > 0)
            {
                _pageNumber.Visible = true;
            }

            // Thumbnails are drawn at 15% scale. The close button is parked offscreen as well as
            // hidden, and the dim is hidden on layer -1.
            double scale = .15;
            Scale(scale);
            BackgroundImage.ZIndex = PAGE_LAYER;
            _dim.ZIndex = HIDDEN_LAYER;

           _closeButton.Location = SpriteConstants.OffscreenLocation;
            _closeButton.Visible = false;
            _dim.Visible = false;
            _border.Visible = false;
            _dropShadow.Visible = true;
        }

        public void ShowLargeSize()
        {
            PageSize = Size.LARGE;

            if (PageNumber > 0)
            {
                _pageNumber.Visible = false;
            }

            // The enlarged page is drawn at 80% scale on layer 20, above the dim on 19.
            double scale = .8;
            Scale(scale);
            _dim.ZIndex = LARGE_PAGE_LAYER - 1;
            BackgroundImage.ZIndex = LARGE_PAGE_LAYER;

            // With centering, the button's centre sits on the background's top-right corner: a
            // 40x40 button on an 800-wide background goes to (780, -20). Otherwise it is inset 3
            // pixels from the top-right of the 640 width, so a 40-wide button goes to (597, 3).
            Point closeButtonLocation = _centerCloseButtonOnCorner 
                ? new Point(DefaultBackgroundWidth - _closeButton.NaturalWidth / 2d, -_closeButton.NaturalHeight / 2d) 
                : new Point(LARGE_WIDTH - _closeButton.NaturalWidth - 3, 3);
            _closeButton.Location = closeButtonLocation;
            _closeButton.Visible = true;
            _dim.Visible = true;

            _border.Visible = true;
            _dropShadow.Visible = false;
        }

        /// <summary>
        /// The label slides to the same offset from the target that Location keeps; the returned
        /// WaitEvent comes from the background's slide.
        /// </summary>
        public WaitEvent SlideTo(Point p, double milliseconds)
        {
            if (_pageNumber != null)
            {
                _pageNumber.SlideTo(p.Add(_pageNumberLocation), (float)milliseconds);
            }

            BackgroundImage.SlideTo(p, (float)milliseconds);
            return BackgroundImage.SlideTo(p, (float)milliseconds);
        }

        /// <summary>
        /// Disposes the sprites this class created itself, namely the label, dim and border, before
        /// the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            if (_pageNumber != null)
            {
                _pageNumber.Dispose();
            }

            _dim.Dispose();
            _border.Dispose();
            base.Dispose();
        }

        public void DisableBorder()
        {
            _border.Disable();
        }

        public void EnableBorder()
        {
            _border.Enable();
        }

        public void DisableDim()
        {
            _dim.Disable();
        }

        public void EnableDim()
        {
            _dim.Enable();
        }
    }
}
