using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.Sprites.Containers;

namespace Imagine.Activities.LookInTheBook
{
    /// <summary>
    /// A simpler book case as a class. 
    /// We're going to assume that shells are pre-includeed in the background of each page, and they are not included of each page's content.
    /// </summary>
    public class LookInTheBookBook
    {
        //The activity to which the book belongs
        private readonly Activity _activity;

        /// <summary>
        /// The location of the upper left corner of the book.
        /// </summary>
        private Point _location;
        public Point Location
        {
            get { return _location; }
            set
            {
                _location = value;
                // _pageNum stays -1 until the first ReadPage, so moving the book before any page
                // is shown only stores the location.
                if (_pageNum >= 0)
                {
                    Pages[_pageNum].PageBackground.Location = _location;
                    // This puts the page number's top-left corner at the book's bottom-right
                    // corner. ReadPage instead pulls the number in by its own width and height, so
                    // the two placements differ until the next ReadPage.
                    Pages[_pageNum].PageNumber.Location = new Point(_location.X + Width, _location.Y + Height);
                }
            }
        }

        /// <summary>
        /// The pages of the book
        /// </summary>
        public Page[] Pages { get; set; }

        /// <summary>
        /// The width of the whole book
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// The height of the whole book
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// The zindex to use for the pages
        /// </summary>
        public int PageZindex { get; set; }


        /// <summary>
        /// -1 means no page has been shown yet. ReadPage and the Location setter both use it to
        /// skip work on a page that isn't shown.
        /// </summary>
        private int _pageNum = -1;

        /// <summary>
        /// The constructor for the book
        /// </summary>
        /// <param name="activity">The activity containing the book</param>
        /// <param name="location">The upper left hand corner of the book</param>
        /// <param name="width">The width of the book, in pixels</param>
        /// <param name="height">The height of the book</param>
        /// <param name="pages">The pages of the book, in order. The Pages must not be null/a constructed array, but each page needs to be constructed</param>
        /// <param name="zindex"></param>
        public LookInTheBookBook(Activity activity, Point location, int width, int height, Page[] pages, int zindex = 0)
        {
            _activity = activity;

            PageZindex = zindex;
            Width = width;
            Height = height;
            Pages = pages;

            //Initialize the page numbers, since they are common to all pages - though obviously not to all books.
            for (int i = 0; i < pages.Length; i++)
            {
                // Page labels are 1-based over the whole book, e.g. the third of five pages reads
                // "3/5".
                Pages[i].PageNumber = activity.InitializeText((i + 1) + "/" + pages.Length);
                Pages[i].PageNumber.SetColor(0, 0, 0, 255);
            }

            // This goes through the property setter, but _pageNum is still -1 here, so no sprite
            // moves yet.
            Location = location;
        }

        /// <summary>
        /// Reads the given page, cleaning up whichever page was shown previously
        /// </summary>
        /// <param name="pageNum"></param>
        /// <returns></returns>
        public AudioWaitEvent ReadPage(int pageNum)
        {
            // The previous page is parked off screen rather than disposed, so going back to it
            // later needs no reload.
            if (_pageNum >= 0)
            {
                //Remove previous assets from the screen
                Pages[_pageNum].Cleanup();
            }
            // The index is stored before the sprites are set up, so the return line reads the same
            // page as pageNum. The index is not range-checked, so a pageNum outside Pages throws.
            _pageNum = pageNum;
            Pages[pageNum].PageBackground.Location = Location;
            Pages[pageNum].PageBackground.Width = Width;
            Pages[pageNum].PageBackground.Height = Height;
            //Set the text to be a a child of the background
            Pages[pageNum].PageText.ChangeParentTo(Pages[pageNum].PageBackground);

            //These properties are expected to be set here...
            Pages[pageNum].PageText.ZIndex = PageZindex;
            Pages[pageNum].PageText.Height = Height;
            Pages[pageNum].PageText.Width = Width;
            // (0, 0) is relative to the background parent, not to the stage.
            Pages[pageNum].PageText.Location = new Point(0, 0);
            Pages[pageNum].PageNumber.ZIndex = PageZindex;
            // The number is inset by its own size so it sits just inside the bottom-right corner.
            // For example, a 600x400 book at (100, 50) with a 40x20 label puts the label at (660,
            // 430).
            Pages[pageNum].PageNumber.Location =
                new Point(Location.X + Pages[pageNum].PageBackground.Width - Pages[pageNum].PageNumber.Width,
                          Location.Y + Pages[pageNum].PageBackground.Height - Pages[pageNum].PageNumber.Height);


            // Only the background's slide or the narration finishing is awaited by callers. The
            // returned event ends when this page's narration stops, so callers can wait on it
            // before moving on.
            return _activity.AudioManager.Play(Pages[_pageNum].PageAudio, false);
        }

        /// <summary>
        /// Makes new pages that are the same as the current ones, but with a separate ISprite.
        /// Using this method allows the OG object to be used on more than one state of a TableOfStates object.
        /// The page media is initialized again too!!
        /// </summary>
        /// <returns>An array of new Pages based off of this object's pages.</returns>
        public Page[] ReturnCopyOfPages()
        {
            // Each copy gets newly initialized graphic, audio and text. No sprite is shared with
            // the source pages, so both sets can be shown in different states at once.
            var temp = new Page[Pages.Length];

            for (int i = 0; i < Pages.Length; i++)
            {
                temp[i] = new Page(
                    _activity.InitializeGraphic(Pages[i].PageBackground.MediaName),
                    _activity.InitializeAudio(Pages[i].PageAudio.AudioName, Pages[i].PageAudio.AudioType,
                                              AudioRequirement.Required),
                    _activity.InitializeText(Pages[i].PageText.GetText(), Pages[i].PageText.FontSize,
                                             Pages[i].PageText.WordWrap));
                // Page numbers are rebuilt too, because the Page constructor does not create them.
                temp[i].PageNumber = _activity.InitializeText((i + 1) + "/" + Pages.Length);
                temp[i].PageNumber.SetColor(0, 0, 0, 255);
            }

            return temp;
        }

       
    }

    /// <summary>
    /// A class for storing the relevant information for a single page
    /// </summary>
    public class Page
    {
        /// <summary>
        /// The illustration for the page
        /// </summary>
        public IGraphic PageBackground { get; set; }
        /// <summary>
        /// The audio for the page
        /// </summary>
        public IAudio PageAudio { get; set; }
        /// <summary>
        /// The text for the page. This will be a child of the background.
        /// </summary>
        public IText PageText { get; set; }
        /// <summary>
        /// The location of the text on the page
        /// </summary>
        public Point TextLocation { get; set; }
        /// <summary>
        /// The page number. This is common to all pages.
        /// </summary>
        public IText PageNumber { get; set; }

        /// <summary>
        /// The constructor for the page
        /// </summary>
        /// <param name="pageIllustration"></param>
        /// <param name="readingAudio"></param>
        /// <param name="textToRead"></param>
        public Page(IGraphic pageIllustration, IAudio readingAudio, IText textToRead)
        {
            // The constructor makes PageText a child of PageBackground. Sliding or cleaning up the
            // background therefore carries the text with it.
            PageBackground = pageIllustration;
            PageAudio = readingAudio;
            PageText = textToRead;
            //Set the text to be a child of the background
            PageText.ChangeParentTo(PageBackground);
            PageText.SetHighlightColor(new Color { R = 252, G = 109, B = 25, A = 255 });
        }

        /// <summary>
        /// Clean up the page assets
        /// </summary>
        public void Cleanup()
        {
            // Only the background and page number are moved. The text follows the background as
            // its child. (-20000, -20000) just needs to be far outside any stage.
            PageBackground.Location = new Point(-20000, -20000);
            // PageNumber is only assigned by the book, so a Page built alone has none.
            if (PageNumber != null)
            {
                PageNumber.Location = new Point(-20000,-20000);
            }
        }

        /// <summary>
        /// A specific method for lkitb because, reasons. It won't work for other stuff. Use with caution.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="fontSize"></param>
        public void SetPageSize(double width, double height, int fontSize)
        {
            // This fits the illustration inside width x height while keeping its aspect ratio. For
            // example, a 400x200 image (ratio 2) on a 300x300 stage (ratio 1) becomes 300x150.
            // Equal ratios leave both values as given.
            double actualAspectRatio = PageBackground.Width/PageBackground.Height;
            double stageAspectRatio = width/height;
            if (actualAspectRatio > stageAspectRatio)
            {
                height = width/actualAspectRatio;
            }
            else if (actualAspectRatio < stageAspectRatio)
            {
                width = height*actualAspectRatio;
            }
            _setPageSize(width, height, fontSize);
        }

        /// <summary>
        /// A specific method for lkitb because, reasons. It won't work for other stuff. Use with caution.
        /// </summary>
        public void SetPageAndTextSize(double width, double height, int fontSize, int textSize = 0)
        {
            double actualAspectRatio = PageBackground.Width / PageBackground.Height;
            double stageAspectRatio = width / height;
            if (actualAspectRatio > stageAspectRatio)
            {
                height = width / actualAspectRatio;
            }
            else if (actualAspectRatio < stageAspectRatio)
            {
                width = height * actualAspectRatio;
            }

            // The text offset is captured as a fraction of the old image size before resizing, so
            // the text keeps its relative spot. For example, x=100 on a 400-wide image gives 0.25,
            // which becomes x=75 when the image is 300 wide.
            double x = PageText.X;
            double y = PageText.Y;
            double imageWidth = PageBackground.Width;
            double imageHeight = PageBackground.Height;
            // A zero-sized image would divide by zero here, so the ratio falls back to 1.
            double xRatio = (imageWidth == 0) ? 1 : x/imageWidth;
            double yRatio = (imageHeight == 0) ? 1 : y/imageHeight;
            _setPageSize(width, height, fontSize);

            if (PageText != null)
            {
                // The text width comes straight from textSize, so the default of 0 gives
                // zero-width text.
                PageText.Width = textSize;
                PageText.Height = PageBackground.Height;
                PageText.X = PageBackground.Width*xRatio;
                PageText.Y = PageBackground.Height*yRatio;
            }
        }

        /// <summary>
        /// Not meant to be exposed
        /// </summary>
        private void _setPageSize(double width, double height, int fontSize)
        {
            PageBackground.Width = width;
            PageBackground.Height = height;
            PageText.FontSize = fontSize;
        }

        /// <summary>
        /// Will slide this page's contents left (OUT) or right (IN)
        /// </summary>
        /// <returns>A wait event for knowing when the transition is done</returns>
        public WaitEvent SlideTo(Point moveTo, int milliseconds)
        {
            PageText.SlideTo(new Point(moveTo.X, moveTo.Y), milliseconds, 0);
            // Both sprites get the same target and duration. Only the background's event is
            // returned, on the assumption that the two finish together.
            return PageBackground.SlideTo(new Point(moveTo.X, moveTo.Y), milliseconds, 0);
        }
    }
}
