/*
 * Shows a strip of page thumbnails five at a time and scrolls it sideways. Pages sit in slots 130
 * px apart starting at (75,15). Scroll moves every page by the same offset and raises
 * SlideStarted. That handler starts a timer, which keeps re-deriving page visibility from X
 * positions until the five current pages rest exactly in their slots, then raises SlideCompleted,
 * which stops the timer. _isSliding blocks arrow and page presses in between. Pressing a thumbnail
 * enlarges it and clears the caller's selected answer; closing it returns it to the slot given by
 * its position relative to _currentPageNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;

namespace Imagine.Activities.Book
{
    public class ScrollableView
    {
        /// <summary>
        /// LEFT_PADDING is also the left edge of the visible band in GetVisiblePages, and 725 is
        /// used throughout as its right edge.
        /// </summary>
        private const int LEFT_PADDING = 75;
        private const int RIGHT_PADDING = 75;
        private const int PAGE_PADDING = 10;
        private const int ARROW_Y = 40;
        private readonly ScrollablePage[] _pages;
        /// <summary>
        /// Slot 0; slot n is this point shifted right by n * 130.
        /// </summary>
        private readonly Point _firstPageLocation = new Point(LEFT_PADDING, 15);
        public IGraphic LeftArrow, RightArrow;
        private IButtonSprite _submitButton;
        private Option _selectedOption;
        /// <summary>
        /// Index of the page in the leftmost slot; Scroll keeps it within 0..max(0, Length - 5).
        /// </summary>
        private int _currentPageNumber;
        /// <summary>
        /// True only between SlideStarted and SlideCompleted; arrow presses and page presses are
        /// ignored while it is set.
        /// </summary>
        private bool _isSliding;
        /// <summary>
        /// Backing delegates for the custom events below. The constructor subscribes this class's
        /// own handlers, so they are non-null when Scroll and DuringSlideEventHandler invoke them
        /// without a check.
        /// </summary>
        private SlidingEventHandler _slideStarted, _slideCompleted;
        private IActivityTimer _slideTimer;
        public double SmallestFont { get; private set; }

        public ScrollablePage CurrentPage
        {
            get { return _pages[_currentPageNumber]; }
        }

        public ScrollablePage GetPage(int pageNumber)
        {
            return _pages[pageNumber];
        }

        public IGraphic GLeftArrow
        {
            get { return LeftArrow; }
        }

        public IGraphic GRightArrow
        {
            get { return RightArrow; }
        }

        public ScrollablePage[] Gpages
        {
            get { return _pages; }
        }
        public delegate void SlidingEventHandler(object sender, EventArgs args);

        public event SlidingEventHandler SlideStarted
        {
            add { _slideStarted += value; }
            remove { _slideStarted -= value; }
        }

        public event SlidingEventHandler SlideCompleted
        {
            add { _slideCompleted += value; }
            remove { _slideCompleted -= value; }
        }

        private readonly IActivityTimerFactory _timerFactory; 
        public ScrollableView(Activity activity, ScrollablePage[] pages, IGraphic leftArrow, IGraphic rightArrow)
        {
            _pages = pages;
            LeftArrow = leftArrow;
            RightArrow = rightArrow;
            _currentPageNumber = 0;
            _timerFactory = activity.Factory.ActivityTimerFactory;
            // Must be subscribed before any Scroll call, because Scroll invokes _slideStarted
            // without a null check.
            SlideStarted += SlideStarted_EventHandler;
            SlideCompleted += SlideCompleted_EventHandler;
            Init();
        }

        private void Init()
        {
            _isSliding = false;
            for (int i = 0; i < _pages.Length; i++)
            {
                // Page i starts in slot i, so pages past index 4 begin off to the right, e.g. page
                // 6 at X = 75 + 780 = 855.
                _pages[i].Location = _firstPageLocation.AddX(i * 130);
                _pages[i].Visible = (i < 5);
                _pages[i].PagePressed += PagePressed_EventHandler;
                _pages[i].PageClosed += ScrollableView_PageClosed;
                _pages[i].ZIndex = 15;
            }

            foreach (ScrollablePage s in GetHiddenPages())
                s.PageNumberVisible = false;

            // Centres each arrow in its padding band. 75 / 2 is integer division giving 37, so a
            // 30 px wide left arrow sits at X = 37 - 15 = 22 and the right arrow at 725 + 22 =
            // 747.
            LeftArrow.Location = new Point(LEFT_PADDING / 2 - LeftArrow.Width / 2.0, ARROW_Y);
            RightArrow.Location = new Point(725 + (RIGHT_PADDING / 2 - RightArrow.Width / 2.0), ARROW_Y);
            LeftArrow.ZIndex =12;
            RightArrow.ZIndex =12;
            // The strip starts at page 0, so the left arrow starts disabled and grayed;
            // ClampArrows re-enables it on the next slide.
            LeftArrow.Disable();
            LeftArrow.Gray();

            LeftArrow.Pressed += (sender, args) => { if (!_isSliding) Scroll(_currentPageNumber - 1); };
            RightArrow.Pressed += (sender, args) =>{ if (!_isSliding) Scroll(_currentPageNumber + 1);};
        }

        private enum PagePosition { LEFT = 0, MIDDLELEFT = 1, MIDDLE = 2, MIDDLERIGHT = 3, RIGHT = 4 }
        /// <summary>
        /// Maps a page index to its slot relative to _currentPageNumber. Anything outside the five
        /// on-screen slots throws, so callers may only pass pages currently in a slot.
        /// </summary>
        private PagePosition GetPagePosition(int index)
        {
            int offset = index - _currentPageNumber;
            switch (offset)
            {
                case 0: return PagePosition.LEFT;
                case 1: return PagePosition.MIDDLELEFT;
                case 2: return PagePosition.MIDDLE;
                case 3: return PagePosition.MIDDLERIGHT;
                case 4: return PagePosition.RIGHT;
                default:
                    throw new ArgumentException("Invalid index (" + index + ") - Page must be visible.");
            }
        }

        /// <summary>
        /// Timer tick during a slide. Visibility is recomputed from the current X positions on each
        /// tick, so pages appear and disappear as they cross the band edges.
        /// </summary>
        private void DuringSlideEventHandler(object sender, Imagine.Interface.Event.ActivityTimerEventArgs args)
        {
            foreach (ScrollablePage s in GetHiddenPages())
            {
                s.Visible = false;
                s.PageNumberVisible = false;
            }
            foreach (ScrollablePage s in GetVisiblePages())
            {
                s.Visible = true;
                s.PageNumberVisible = true;
            }
            // Collects the five pages that should fill slots 0..4 once the slide ends.
            ScrollablePage[] pagesOnScreen = new[] { _pages[_currentPageNumber], _pages[_currentPageNumber + 1], _pages[_currentPageNumber + 2], null, null };
            if (_pages.Length > 2)
                pagesOnScreen[3] = _pages[_currentPageNumber + 3];
            if (_pages.Length > 3)
                pagesOnScreen[4] = _pages[_currentPageNumber + 4];

            // Completion is detected only by exact equality. Each page starts in a slot and moves
            // by a multiple of 130, so its end point is exactly a slot position.
            if (pagesOnScreen[0].Location == _firstPageLocation)
                if (pagesOnScreen[1].Location == _firstPageLocation.AddX(130))
                    if (pagesOnScreen[2].Location == _firstPageLocation.AddX(260))
                        if (pagesOnScreen[3].Location == _firstPageLocation.AddX(390))
                            if (pagesOnScreen[4].Location == _firstPageLocation.AddX(520))
                                _slideCompleted(this, new EventArgs());
        }

        /// <summary>
        /// A page counts as visible when its left edge, or its left edge + 120, lies strictly
        /// between 75 and 725. All five slots 75..595 qualify (75 itself via 75 + 120 = 195). A
        /// page at -40 still qualifies through 80; one at 725 does not.
        /// </summary>
        private List<ScrollablePage> GetVisiblePages()
        {
            return
                _pages.Where(
                    p =>
                        (p.Location.X + 120 > LEFT_PADDING && p.Location.X + 120 < 725)
                        || (p.Location.X > LEFT_PADDING && p.Location.X < 725)).ToList();
        }

        /// <summary>
        /// Complement of GetVisiblePages, computed against a freshly built visible list.
        /// </summary>
        private List<ScrollablePage> GetHiddenPages()
        {
            return _pages.Except(GetVisiblePages()).ToList();
        }

        public void Dispose()
        {
            foreach (ScrollablePage s in _pages)
                s.Dispose();
        }

        /// <summary>
        /// Passing true leaves the left arrow's enabled state unchanged while the right arrow and
        /// every page are enabled.
        /// </summary>
        public void Enable(bool leftArrowOverride = false)
        {
            if (!leftArrowOverride)
                LeftArrow.Enable();
            RightArrow.Enable();
            foreach (ScrollablePage s in _pages)
                s.Enable();
        }

        public void Disable()
        {
            LeftArrow.Disable();
            RightArrow.Disable();
            foreach (ScrollablePage s in _pages)
                s.Disable();
        }

        public void EnlargePage(int pageNumber)
        {
            // A page enlarged here is placed at (82,25), while a page enlarged by the user's press
            // goes to (80,60).
            _pages[pageNumber].Location = new Point(82, 25);
            _pages[pageNumber].ShowLargeSize();
        }

        public void MinimizePage(int pageNumber)
        {
            _pages[pageNumber].Unhighlight();
            _pages[pageNumber].ShowThumbSize();
            // Returns the page to its slot, using the page's own PageNumber as its index into the
            // strip.
            _pages[pageNumber].Location = _firstPageLocation.AddX((int)GetPagePosition(_pages[pageNumber].PageNumber) * 130);
        }

        /// <summary>
        /// Returns one WaitEvent per page for the caller to wait on. When the clamped target equals
        /// the current page, nothing moves and a single short timer wait is returned instead.
        /// </summary>
        public WaitEvent[] Scroll(int pageNumber)
        {
            // Clamps so the last five pages fill the slots. With 8 pages, a request for 4 or more
            // becomes 3 (showing pages 3..7); with five or fewer pages every request becomes 0.
            if (pageNumber >= (_pages.Length - 4))
                pageNumber = Math.Max(0, _pages.Length - 5);
            else if (pageNumber < 0)
                pageNumber = 0;
            
            int offset = pageNumber - _currentPageNumber;
            if (_currentPageNumber != pageNumber)
            {
                _currentPageNumber = pageNumber;
                var waitEvents = new WaitEvent[_pages.Length];
                for (int i = 0; i < _pages.Length; i++)
                {
                    ScrollablePage page = _pages[i];
                    // Every page moves the same distance, so spacing is kept; duration scales with
                    // distance, e.g. a jump of 2 pages slides 260 px over 180 ms.
                    waitEvents[i] = page.SlideTo(new Point(page.Location.X - offset * 130 , page.Location.Y), Math.Abs(offset * 90));
                }

                // Raised after _currentPageNumber changes, so ClampArrows in the handler sees the
                // new first page.
                _slideStarted(this, new EventArgs());
                return waitEvents;
            }
            return new[] { new TimerWaitEvent(_timerFactory, 1)};
        }

        public void SetSubmitButton(IButtonSprite submit)
        {
            _submitButton = submit;
        }

        public void SetSelectedAnswer(Option currentlySelectedOption)
        {
            _selectedOption = currentlySelectedOption;
        }

        private void PagePressed_EventHandler(object sender, EventArgs args)
        {
            if (!_isSliding)
            {
                ScrollablePage s = (sender as ScrollablePage);
                // Only a thumbnail is enlarged; pressing an enlarged page just unhighlights it.
                // SetSubmitButton must have been called first, because _submitButton is used
                // without a check. The selected answer is unhighlighted and the submit button
                // disabled.
                if (s.PageSize == ScrollablePage.Size.THUMB)
                {
                    s.Location = new Point(80, 60);
                    _submitButton.Disable();
                    if (_selectedOption != null)
                    {
                        _selectedOption.Unhighlight();
                        _submitButton.StopFlashing();
                    }
                    s.ShowLargeSize();
                }
                s.Unhighlight();
            }
        }

        private void ScrollableView_PageClosed(object sender, EventArgs args)
        {
            ScrollablePage s = ((sender as ScrollablePage));
            // Computed before the size check, so closing throws if the page is not in one of the
            // five current slots.
            var pagePosition = GetPagePosition(s.PageNumber);
            if (s.PageSize == ScrollablePage.Size.LARGE)
            {
                s.ShowThumbSize();
                s.Location = _firstPageLocation.AddX((int) pagePosition*130);
                switch (pagePosition)
                {
                    case PagePosition.LEFT:
                        s.Location = s.Location;
                        break;
                }
                s.Unhighlight();
            }
        }

        private void SlideStarted_EventHandler(object sender, EventArgs args)
        {
            ClampArrows();
            _isSliding = true;
            // Drives DuringSlideEventHandler. A new timer is created for each slide and disposed
            // in SlideCompleted_EventHandler.
            _slideTimer = _timerFactory.Create(1, DuringSlideEventHandler, true);
            _slideTimer.Start();
        }

        private void SlideCompleted_EventHandler(object sender, EventArgs args)
        {
            ClampArrows();
            // Stop the slide timer.
            _isSliding = false;
            // SlideCompleted is raised from a tick of this same timer, so the timer stops itself.
            _slideTimer.Stop();
            _slideTimer.Dispose();
        }

        private void ClampArrows()
        {
            // Clamp arrows to left-most or right-most page position.
            LeftArrow.Enable();
            LeftArrow.Ungray();
            RightArrow.Enable();
            RightArrow.Ungray();

            // Right-most page is visible, gray right arrow.
            if (_currentPageNumber == (_pages.Length - 5))
            {
                // Because of the else-if, only one arrow is grayed. With exactly five pages,
                // _currentPageNumber 0 equals Length - 5, so the right arrow is grayed and the
                // left is not.
                RightArrow.Gray();
                // Left-most page is visible, gray left arrow.
            } else if (_currentPageNumber == 0)
            {
                LeftArrow.Gray();
            }
        }
    }
}
