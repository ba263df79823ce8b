using Imagine.Interface.Media;
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Passage
{
    /*
     * This class handles setting up and managing the pages of a Passage book.
     * This includes instantiating the pages and backgrounds, as well as managing the notifications so our pages know when an event has occurred (switch from large to small mode)
     * 
     * This is the location where you would want to add additional sprites/buttons if you wanted more functionality within the Passage book itself
     * For an example of how we implement the addition of the Close button and paging arrows, please refer to:
     *     InitializeArrowsAndCloseButton()
     *     SetUpEvents()
     *     All of the event handler functions
     */
    public class ResizablePassageBook : PassageBook
    {
        // Since we are not using setups anymore, we have to use depths to make sure sprites appear on top of each other.
        private const int BOOK_ZINDEX = 28;
        /// <summary>
        /// Text and graphics sit one level above the book backgrounds (28), and the arrows, curls
        /// and close button (40) sit above both.
        /// </summary>
        private const int TEXT_AND_GRAPHICS_ZINDEX = 29;
        private const int SIZED_PAGE_ZINDEX = 30;

        private const int ARROW_ZINDEX = 40;

        // We have to scale our text and graphics down when we switch from large to small
        private const double SMALL_SCALEFACTOR = .25;
        private const double LARGE_SCALEFACTOR = 1;

        public PageSize _sizeShowing;

        // Here we are holding graphics like the background of the book, the title strip.
        // Essentially the other graphics that do NOT change from book to book (but DO change from small to large and back to small)
        public ResizablePassageGraphics _graphics;

        // We create this event handler to tell both our pages when switch between large and small size views
        public delegate void PageSizeChangedHandler(object sender, PageSizeChangedEventArgs args);
        public event PageSizeChangedHandler PageSizeChanged;

        // This holds the actual instances of our pages.
        public List<ParsablePassagePage> Pages { get; set; }

        // Whether or not we are generate passage or feedback
        public PassageData Data;
        public bool IsInFeedbackMode;
        private bool _visible;

        public ResizablePassageBook(Activity activity, ResizablePassageGraphics graphics, PassageData data)
            : base(activity)
        {
            IsInitialized = false;

            // we are starting out showing our large version so set up our "Initial" graphics and pages for that size
            _sizeShowing = PageSize.Large;

            _graphics = graphics;
            // This is overwritten by ARROW_ZINDEX in InitializeArrowsAndCloseButton when that
            // runs.
            _graphics.CloseButton.ZIndex = 1000;

            Pages = new List<ParsablePassagePage>();
            
            Activity = activity;
            Data = data;


            CurrentRightPage = 0;
            // we manually set up our first page here since it requires a couple special graphical set ups no other pages have
            string title = ExtractTitle(data.FooterTitle1.Trim());

            for (int i = 0; i < data.PageInfo.Count; i++)
            {
                if(data.PageInfo[i].Contains("<title>"))
                {
                    // A page that holds a "<title>" tag sets the title for itself and for every
                    // later page until the next tag. FooterTitle2, when present, wins over the
                    // tag's own text.
                    title = ExtractTitle(string.IsNullOrEmpty(data.FooterTitle2) ? data.PageInfo[i] : data.FooterTitle2.Trim());
                }

                var titleToPass = title;
                // In data sets 1006 and 1007 the page at index 2 (page 3) gets an empty title,
                // while the pages after it keep the current title.
                if (data.DataSet == 1006 || data.DataSet == 1007)
                {
                    if (i == 2)
                    {
                        titleToPass = "";
                    }
                }

                // Page numbers start at 1. Index 0 is the lone first page on the right. Odd
                // indexes get true for the sixth argument, since they are the left page of each
                // later spread (1|2, 3|4, ...). PageHasText needs at least as many entries as
                // PageInfo.
                Pages.Add(new ParsablePassagePage(Activity, Data, titleToPass, i + 1, i == 0, i % 2 == 1, Data.PageHasText[i], Data.PageInfo[i], TEXT_AND_GRAPHICS_ZINDEX, _graphics.ParentRectangle));
                Pages[i].SetUpPage();
            }

            // Add the title page audio
            if (Data.DataSet < 1000 && !Data.OmitTitle)
            {
                TitleAudio = Activity.InitializeAudio("titleAudio", AudioType.Page, looping: true);
            }
            if (Data.DataSet < 1000)
            {
                ParagraphAudios = new List<IAudio>();
                // Audio names are 1-based ("paragraph1", ...) but list indexes are 0-based, so
                // ParagraphAudios[i] holds "paragraph" + (i + 1).
                for (int i = 1; i <= Data.NumParagraphAudios; i++)
                {
                    ParagraphAudios.Add(Activity.InitializeAudio("paragraph" + i, AudioType.Page, looping: true));
                }
            }
        }

        private Point ZERO_ZERO = new Point(0, 0);
        private Point SMALL_PAGE_LOCATION = new Point(300, 17);
        private Point LARGE_PAGE_LOCATION = new Point(0, 0);

        private Point SMALL_LEFT_ARROW_LOCATION = new Point(191, 80);
        private Point SMALL_RIGHT_ARROW_LOCATION = new Point(547, 80);

        // these are the positions for the curl graphics we use when the book is in large mode (the graphics on the top, left and right of the book for paging)
        private Point LARGE_LEFT_CURL_LOCATION = new Point(22, 7);
        /// <summary>
        /// 740 - 20 puts the right curl 20 units in from a 740-wide right edge, mirroring the left
        /// curl at 22.
        /// </summary>
        private Point LARGE_RIGHT_CURL_LOCATION = new Point((740 - 20), 7);

        // When we ask our graphics class for the close button it supplies us a default location
        // this is the location it should be when the activity is in *large* mode (so it appears to center around the center of the activity)
        private Point SHIFTED_CLOSE_BUTTON_LOCATION = new Point((740 - 27), 26);

        // setting up the actual book. This function exists soley because of the way the legacy code handled it
        public override void Initialize()
        {
            // set the location of the background pages and then make just the first page visible
            _graphics.FirstPageBkgd.Location = ZERO_ZERO;
            _graphics.FirstPageBkgd.ZIndex = BOOK_ZINDEX;
            _graphics.FirstPageBkgd.Visible = true;

            _graphics.TwoPageBkgd.Location = ZERO_ZERO;
            _graphics.TwoPageBkgd.ZIndex = BOOK_ZINDEX;
            _graphics.TwoPageBkgd.Visible = false;

            // initialize all of the pages
            foreach (ParsablePassagePage page in Pages)
                page.Initialize();
        }

        // These are the various positions for the 4 graphics Arrows, CloseButton, LeftCurl and RightCurl
        public void InitializeArrowsAndCloseButton()
        {
            // the small arrows sit beside the book
            _graphics.LeftArrow.Location = SMALL_LEFT_ARROW_LOCATION;
            _graphics.LeftArrow.ZIndex = ARROW_ZINDEX;
            _graphics.LeftArrow.Visible = true;

            _graphics.RightArrow.Location = SMALL_RIGHT_ARROW_LOCATION;
            _graphics.RightArrow.ZIndex = ARROW_ZINDEX;
            _graphics.RightArrow.Visible = true;

            // this is pretty self explainatory, we are just starting out in the small version (not the large with "curl" graphics)
            _graphics.CloseButton.Location = _graphics.CLOSE_BUTTON_LOCATION;
            _graphics.CloseButton.ZIndex = ARROW_ZINDEX;
            _graphics.CloseButton.Visible = false;

            // We are starting out small, but we want the Large graphics to appear at the top corners of the page
            _graphics.LeftCurl.Location = LARGE_LEFT_CURL_LOCATION;
            _graphics.LeftCurl.ZIndex = ARROW_ZINDEX;
            _graphics.LeftCurl.Visible = false;

            // Just like above
            _graphics.RightCurl.Location = LARGE_RIGHT_CURL_LOCATION;
            _graphics.RightCurl.ZIndex = ARROW_ZINDEX;
            _graphics.RightCurl.Visible = false;
        }

        // on top of adding our normal (included) graphics/buttons this defines how they behave/ are used
        public override void SetUpEvents()
        {
            // Add on press functions for the main big page buttons so they switch to large (if they aren't currently displaying that size)
            _graphics.FirstPageBkgd.Pressed += Page_Pressed;
            _graphics.TwoPageBkgd.Pressed += Page_Pressed;

            // Add on press functions for all of the paging arrows
            _graphics.LeftArrow.PressBegan += Arrow_PressBegan;
            _graphics.LeftArrow.PressEnded += Arrow_PressEnded;
            _graphics.LeftArrow.Pressed += LeftArrow_Pressed;
            // The book opens on right index 0, the first page, so backward paging starts disabled.
            _graphics.LeftArrow.Disable();
            _graphics.RightArrow.PressBegan += Arrow_PressBegan;
            _graphics.RightArrow.PressEnded += Arrow_PressEnded;
            _graphics.RightArrow.Pressed += RightArrow_Pressed;
            _graphics.RightArrow.Enable();

            _graphics.LeftCurl.PressBegan += Arrow_PressBegan;
            _graphics.LeftCurl.PressEnded += Arrow_PressEnded;
            _graphics.LeftCurl.Pressed += LeftArrow_Pressed;
            _graphics.LeftCurl.Disable();
            _graphics.RightCurl.PressBegan += Arrow_PressBegan;
            _graphics.RightCurl.PressEnded += Arrow_PressEnded;
            _graphics.RightCurl.Pressed += RightArrow_Pressed;
            _graphics.RightCurl.Enable();

            // These are the event handlers for the close button
            // The press function will switch to the Small version of the book
            _graphics.CloseButton.PressBegan += CloseButton_PressBegan;
            _graphics.CloseButton.PressEnded += CloseButton_PressEnded;
            _graphics.CloseButton.Pressed += CloseButton_Pressed;
            _graphics.CloseButton.Enable();
        }

        /// <summary>
        /// Expects the string to start with "&lt;title&gt;", which is 7 characters, and to contain
        /// "&lt;/title&gt;". For "&lt;title&gt; Cat &lt;/title&gt;" the close tag is at 12,
        /// Substring(7, 5) gives " Cat ", and Trim gives "Cat". Without a closing tag IndexOf
        /// returns -1, the length becomes negative and Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string ExtractTitle(string title)
        {
            int index = title.IndexOf("</title>");
            title = title.Substring(7, index - 7);
            title = title.Trim();
            return title;
        }

        // Turn off the closebutton and the paging arrowsoid
        public void HidePageTurnGraphicsAndCloseButton()
        {
            _graphics.RightArrow.Visible = false;
            _graphics.LeftArrow.Visible = false;
            _graphics.CloseButton.Visible = false;
            
            _graphics.LeftCurl.Visible = false;
            _graphics.RightCurl.Visible = false;
        }

        // Turn on the closebutton and the paging arrowsoid
        public void ShowPageTurnGraphicsAndCloseButton()
        {
            ShowPageTurnGraphics();
            ShowCloseButton();
        }

        // Display the graphics that allow a user to flip to the right or left pages
        public void ShowPageTurnGraphics()
        {
            // The Right Turn Graphics appear no matter what (toggled for size switch)
            ShowAndEnableRightTurnGraphics();
            // The Left Turn only appears when we are after the first page (toggled for size switch)
            ShowAndEnableLeftTurnGraphics();

            // it is possible to be on the last page or first page with one page, or the last page with an even
            // number of pages. This will cause the book to display a blank page. If we
            // are on the last or first page we want to remove the arrow graphics.
            // Currently the last page check only works when the number of pages is even,
            // because the current right page is always even based on this.
            if (CurrentRightPage <= 0)
            {
                // Right index 0 is the first page alone, so there is nothing to turn back to.
                HideLeftTurnGraphics();
            }
            // Hides the forward controls when the next spread would start past the last page. With
            // 5 pages at right index 4, 4 + 2 >= 6 hides them. With 4 pages at right index 2, 4 >=
            // 5 keeps them, because page index 3 still exists.
            if (CurrentRightPage + 2 >= Pages.Count + 1)
            {
                HideRightTurnGraphics();
            }
        }

        // called when the book switches to Large mode
        public void ShowCloseButton()
        {
            _graphics.CloseButton.Visible = true;
        }

        // called when the book swithes to small mode
        public void HideCloseButton()
        {
            _graphics.CloseButton.Visible = false;
        }

        /** This function forces the close button (when the book is in Large mode) to appear over the actual corner of the activity
        * This is the value we use: private Point SHIFTED_CLOSE_BUTTON_LOCATION = new Point((740 - 27), 26);
        */
        public void ShiftCloseButtonRight()
        {
            _graphics.CloseButton.Location = SHIFTED_CLOSE_BUTTON_LOCATION;
        }

        // This function resets the position of the close button to its standardized position (the default for it constant CLOSE_BUTTON_LOCATION)
        public void ShiftCloseButtonLeft()
        {
            _graphics.CloseButton.Location = _graphics.CLOSE_BUTTON_LOCATION;
        }

        // Flash the background of the current pages (only used when switching back to the page from the questions)
        public void StartFlashing()
        {
            // Right index 0 shows the single-page background and every other index shows the
            // two-page one. StopFlashing and the background helpers below use the same rule.
            if (CurrentRightPage == 0)
                HighlightableHelperMethods.StartFlashing(_graphics.FirstPageBkgd);
            else
                HighlightableHelperMethods.StartFlashing(_graphics.TwoPageBkgd);
        }

        // tells our backgrounds to no longer be highlighted
        public void StopFlashing()
        {
            if (CurrentRightPage == 0)
                HighlightableHelperMethods.StopFlashing(_graphics.FirstPageBkgd);
            else
                HighlightableHelperMethods.StopFlashing(_graphics.TwoPageBkgd);
        }

        // tell the book to highlight its page with the text defined
        public void HighlightText(string textToHighlight, int pageNumber, bool includeHeaders = true)
        {
            // pageNumber is 1-based. Page 1 maps to Pages[0].
            Pages[pageNumber - 1].HighlightText(textToHighlight, includeHeaders);
        }

        // tell the book to unhighlight the given page
        public void UnhighlightText(int pageNumber)
        {
            Pages[pageNumber - 1].UnhighlightText();
        }

        #region Event Handlers

        // if the user clicks on the big page, they mean to view the large version of the book
        private void Page_Pressed(object sender, PressEventArgs e)
        {
            if (_sizeShowing != PageSize.Large)
                ChangeSize(PageSize.Large);
        }

        // User pressed down on the Close button
        private void CloseButton_PressBegan(object sender, PressEventArgs e)
        {
            var mySprite = sender as IGraphic;
            HighlightableHelperMethods.Highlight(mySprite);
        }

        // User released a press on the Close button
        private void CloseButton_PressEnded(object sender, PressEventArgs e)
        {
            var mySprite = sender as IGraphic;
            HighlightableHelperMethods.Unhighlight(mySprite);
        }

        // If we feel like closing the book, just tell it to switch to the small mode
        private void CloseButton_Pressed(object sender, PressEventArgs e)
        {
            // Feedback mode keeps the book at its current size.
            if (IsInFeedbackMode)
                return;

            ChangeSize(PageSize.Small);
        }

        // User pressed down on a Page turn graphic
        private void Arrow_PressBegan(object sender, PressEventArgs e)
        {
            var mySprite = sender as IGraphic;
            HighlightableHelperMethods.Highlight(mySprite);
        }

        // User released a press on a Page turn graphic
        private void Arrow_PressEnded(object sender, PressEventArgs e)
        {
            var mySprite = sender as IGraphic;
            HighlightableHelperMethods.Unhighlight(mySprite);
        }

        // let the base class ask do the work, just tell it to turn the page backwards
        private void LeftArrow_Pressed(object sender, PressEventArgs e)
        {
            if (IsInFeedbackMode)
                return;

            PageTurn(false);
        }

        // let the base class ask do the work, just tell it to turn the page forwards
        private void RightArrow_Pressed(object sender, PressEventArgs e)
        {
            if (IsInFeedbackMode)
                return;

            PageTurn(true);
        }
        #endregion Event Handlers

        #region Page and Book Size Management
        // shrink or enlarge the positions of our text and custom graphics relative to where they should be on the large vs small pages
        protected void ScaleCurrentPages(int currentPage, double scaleFactor)
        {
            // while several pages may currently be visible, this is the primary page in the middle [this value currently is the index of the right page] and we treat the left page as a second modifier
            // first, check that the current page's index is within the bounds of the number of pages we have
            if (currentPage >= 0 && currentPage < Pages.Count)
                Pages[currentPage].Scale(scaleFactor);

            // now check the left page of the spread (but its only valid if it is within the index bounds of our pages)
            if (currentPage - 1 >= 0 && currentPage - 1 < Pages.Count)
                Pages[currentPage - 1].Scale(scaleFactor);
        }

        // It tells the book and its pages to setup up the way they are supposed to look in the small view mode
        public void ShowFirstPageSmall()
        {
            // set the size of the activity to small
            _sizeShowing = PageSize.Small;
            // Set here and then overwritten by ShowBackground, which places it at
            // SMALL_PAGE_LOCATION because _sizeShowing is already Small.
            _graphics.ParentRectangle.Location = LARGE_PAGE_LOCATION;

            // Scale the paper backgrounds, the images and the text to the small size (done by a helper method that asks the child pages to do this with the correct scale factor
            ScaleBackground(SMALL_SCALEFACTOR);
            ShowBackground();

            ScaleCurrentPages(CurrentRightPage, SMALL_SCALEFACTOR);
            ShowCurrentPages(CurrentRightPage);

            ShowPageTurnGraphics();
            // From here on, switching to large size and turning pages play narration.
            IsInitialized = true;
        }

        //event handler maintains public access because of how it was used in legacy code
        /**
        * **** ATTENTION ****
        * The ChangeSize function is what decides whether or not to actually play the Title or paragraph audios when the Passage Book is changing
        */
        public void ChangeSize(PageSize newSize)
        {
            // if the size is changing..actually do something
            if (newSize != _sizeShowing)
            {
#pragma warning disable 612, 618
                // Raised with no null check, so at least one handler must be subscribed before any
                // size change. It fires before _sizeShowing changes, so handlers still see the old
                // size in the field as well as in OldSize.
                PageSizeChanged(this, new PageSizeChangedEventArgs(_sizeShowing, newSize));
#pragma warning restore 612, 618

                // stop highlights and audio if anybody is still leftover
                
                Activity.AudioManager.InterruptAllAudio();
                StopFlashing();

                _sizeShowing = newSize;

                switch (newSize)
                {
                    // both the BackgroundsGraphics and the CurrentPages have helper functions to scale their relasized backgrounds and text/graphics respectively
                    case PageSize.Small:
                        ScaleBackground(SMALL_SCALEFACTOR);
                        ScaleCurrentPages(CurrentRightPage, SMALL_SCALEFACTOR);

                        HideCloseButton();
                        break;
                    case PageSize.Large:
                        ShowCloseButton();

                        ScaleBackground(LARGE_SCALEFACTOR);
                        ScaleCurrentPages(CurrentRightPage, LARGE_SCALEFACTOR);

                        // check here to see if we've initialized yet---Since we assume that we start out large, that is the guard condition
                        if (IsInitialized)
                        { 
                            // only when the user's start the passage, do we play the title and paragraphs
                            if (CurrentRightPage == 0)
                                PlayTitleAudio();
                            else
                                PlayParagraphs();
                         }
                        break;
                }
                // maintain these function calls, because we need them for both size modes
                ShowCurrentPages(CurrentRightPage);
                ShowBackground();

                // we show page turn arrows in the small state and the curls in the big corners in the large state
                ShowPageTurnGraphics();

            }
        }

        /// <summary>
        /// Takes a 1-based page number. Page 3 becomes index 2, which is already even and is its
        /// own right page. Page 4 becomes index 3 and is rounded up to right index 4, so it shows
        /// as the left page of that spread. Each step calls PageTurn, so audio and visited marks
        /// update for every spread passed.
        /// </summary>
        public void TurnToPage(int page)
        {
            page--;   // our internal counter is zero based (same as activity views..start at zero etc..humans have to start from 1)
            // make sure we start on the even page before the page we are trying to get to (paging is like reading in the USA we start on the "right side"(or first) page
            page = (page % 2 == 0) ? page : page + 1;
            if (CurrentRightPage > page)
            {
                while (CurrentRightPage > page)
                    PageTurn(false);
            }
            else if (CurrentRightPage < page)
            {
                while (CurrentRightPage < page)
                    PageTurn(true);
            }
            // when already on the requested spread, only re-enable the background in large size
            else if (_sizeShowing == PageSize.Large)
                EnableBackground();
        }
        #endregion Page and Book Size Management

        #region Show/Hide Turn Graphics

        // make sure the curls and big arrows in the direction we are going are turned off
        private void HideLeftTurnGraphics()
        {
            _graphics.LeftArrow.Visible = false;
            _graphics.LeftCurl.Visible = false;
        }

        // make sure the curls and big arrows in the direction we are going are turned off
        private void HideRightTurnGraphics()
        {
            _graphics.RightArrow.Visible = false;
            _graphics.RightCurl.Visible = false;
        }

        // Corner curl graphics when the passage is large
        // Small arrows images next to the book in the activity grapical view
        
        // make sure the curls and big arrows in the direction we are going are turned ON (and capable of being pressed for paging)
        public void ShowAndEnableRightTurnGraphics()
        {
            if (_sizeShowing == PageSize.Small)
            {
                _graphics.RightCurl.Visible = false;
                _graphics.RightArrow.Visible = true;
                _graphics.RightArrow.Enable();
            }
            else
            {
                _graphics.RightArrow.Visible = false;
                _graphics.RightCurl.Visible = true;
                _graphics.RightCurl.Enable();
            }
        }

        // make sure the curls and big arrows in the direction we are going are turned ON (and capable of being pressed for paging)
        public void ShowAndEnableLeftTurnGraphics()
        {
            if (_sizeShowing == PageSize.Small)
            {
                _graphics.LeftCurl.Visible = false;
                _graphics.LeftArrow.Visible = true;
                _graphics.LeftArrow.Enable();
            }
            else
            {
                _graphics.LeftArrow.Visible = false;
                _graphics.LeftCurl.Visible = true;
                _graphics.LeftCurl.Enable();
            }
        }

        #endregion Show/Hide Turn Graphics

        #region Override Methods
        
        // turns the page in the super class (PassageBook) and then applies what is specific to the size of this book
        public override void PageTurn(bool forward)
        {
            // stop all current audio/highlights etc..regardless of whether or not the book is large or small
            
            Activity.AudioManager.InterruptAllAudio();
            StopFlashing();
            base.PageTurn(forward);

            // the IF statment covers the large only version, while the rest is more general and applies to both

            if (_sizeShowing == PageSize.Large)
            {
                // Runs after the turn, so it acts on the background of the new spread: the
                // single-page background only at right index 0.
                DisableBackground();
                EnableBackground();
                if (IsInitialized)
                { 
                    if (CurrentRightPage == 0)
                        PlayTitleAudio();
                    else
                        PlayParagraphs();
                }
            }

            // In feedback mode the turn controls keep whatever visibility they had; the arrow
            // handlers already ignore presses there.
            if (!IsInFeedbackMode)
                ShowPageTurnGraphics();

        }

        // marks the pages of the current spread as visited; returns true when they already were
        protected override bool UpdateCurrentPageVisited()
        {
            // double checking to make sure that we have a valid Spread position and that the pages are non-null
            if (Pages.Count > CurrentRightPage && CurrentRightPage > 0 && Pages[CurrentRightPage] != null && Pages[CurrentRightPage - 1] != null
                && !Pages[CurrentRightPage].Visited)
            {
                Pages[CurrentRightPage].Visited = true;
                Pages[CurrentRightPage - 1].Visited = true;
                return false;
            }
            // Sometimes the last page may not get visited until the student exits if there is an extra empty page at the end of the spread (i.e. total number of pages is odd)
            else if (Pages.Count > CurrentRightPage && Pages[CurrentRightPage] != null
                     && !Pages[CurrentRightPage].Visited)
            {
                Pages[CurrentRightPage].Visited = true;
                return false;
            }
            else if (Pages.Count > CurrentRightPage - 1 && CurrentRightPage > 0 && Pages[CurrentRightPage - 1] != null
                     && !Pages[CurrentRightPage - 1].Visited)
            {
                Pages[CurrentRightPage - 1].Visited = true;
                return false;
            }
            return true;
        }
        protected override void HidePreviousPages(int previousPage)
        {
            // same as show, we only want to hide the pages if they are valid non-null choices
            if (previousPage >= 0 && previousPage < Pages.Count)
                Pages[previousPage].Hide();

            if (previousPage - 1 >= 0 && previousPage - 1 < Pages.Count)
                Pages[previousPage - 1].Hide();
        }

        // moves the right page index a whole spread forward or backward
        protected override void UpdateCurrentRightPageIndex(bool forward)
        {
            // Forward moves have no upper clamp here. The callers hide or stop at the last spread
            // instead.
            if (forward)
                CurrentRightPage += 2;
            else
            {
                CurrentRightPage -= 2;

                // Clamped so that turning back from the first page stays at index 0.
                if (CurrentRightPage < 0)
                    CurrentRightPage = 0;
            }
        }

        // The base class officially doesn't know any details about the second backgroundgraphic, so we need the
        // definition of this override method to pass the parameters to the backgrounds
        protected override void UpdateBackground(int previousPage, bool forward)
        {
            // we need to turn off the first page if we are on the first set of pages and moving forward
            // this primarily happens on the first page turn.. Since it is part of the overall (singular) book, the first page *always* starts out on the right
            if (previousPage == 0)
            {
                _graphics.FirstPageBkgd.Visible = false;
                _graphics.TwoPageBkgd.Visible = true;
            }
            // toggle between the one and two page backgrounds when we need to go back past the first page
            if (previousPage == 2 && !forward)
            {
                _graphics.FirstPageBkgd.Visible = true;
                _graphics.TwoPageBkgd.Visible = false;
            }
        }
        
        // shows the pages (this can be to the left or to the right, but the index is always for the "right" one of a spread)
        protected override void ShowCurrentPages(int currentPage)
        {
            // scale the pages to the current size so they appear correctly when the book turns to a new pair of pages
            double scaleFactor = (_sizeShowing == PageSize.Large) ? LARGE_SCALEFACTOR : SMALL_SCALEFACTOR;
            

            // Pages are scaled before they are shown, so a page reused from the other size never
            // appears at its old scale.
            if (currentPage >= 0 && currentPage < Pages.Count)
                Pages[currentPage].Scale(scaleFactor);

            if (currentPage - 1 >= 0 && currentPage - 1 < Pages.Count)
                Pages[currentPage - 1].Scale(scaleFactor);

            if (currentPage >= 0 && currentPage < Pages.Count)
                Pages[currentPage].Show();

            if (currentPage - 1 >= 0 && currentPage - 1 < Pages.Count)
                Pages[currentPage - 1].Show();
        }

        #endregion Override Methods

        // if you are in the "Large" presentation mode (show pages of spreads like a book) it should look differently, so we have different visibility Toggles for the two sprites we start out showing
        // Also, in large mode the background is placed at 0,0 (so it effectively takes up the whole screenspace)

        protected void HideBackground()
        {
            if (CurrentRightPage == 0)
                _graphics.FirstPageBkgd.Visible = false;
            else
                _graphics.TwoPageBkgd.Visible = false;
        }
        protected void ShowBackground()
        {
            // The single-page background is used only at right index 0.
            var currentIndex = (CurrentRightPage == 0) ? _graphics.FirstPageBkgd : _graphics.TwoPageBkgd;

            currentIndex.Visible = true;
            _graphics.ParentRectangle.Location = (_sizeShowing == PageSize.Large) ? LARGE_PAGE_LOCATION :  //activity is large show a fullscreen one
                                                                                                   SMALL_PAGE_LOCATION;   // in this case we are little big like a book -- needs to be centered in small dims
        }
        protected void ScaleBackground(double scaleFactor)
        {
            // Both backgrounds are resized, even the hidden one, so a later toggle in
            // UpdateBackground shows the right size.
            _graphics.FirstPageBkgd.Resize(scaleFactor, true);
            _graphics.TwoPageBkgd.Resize(scaleFactor, true);
        }

        // enable and disable are the pair functions that only work when clicking on one of the pages (disabled means the ignore the user -- only the active sprite should take input from presses)
        protected void DisableBackground()
        {
            if (CurrentRightPage == 0)
                _graphics.FirstPageBkgd.Disable();
            else
                _graphics.TwoPageBkgd.Disable();
        }
        protected void EnableBackground()
        {
            if (CurrentRightPage == 0)
                _graphics.FirstPageBkgd.Enable();
            else
                _graphics.TwoPageBkgd.Enable();
        }

        #region Enable/Disable Page Turn Graphics

        // same as above, but The complete set of graphics (except for the parent rectangle so it doesn't affect backgrounds, images or text use disable or enable for taking input)
        public override void Disable()
        {
            // The parent rectangle is left alone, so pages, images and text keep their own input
            // state.
            _graphics.FirstPageBkgd.Disable();
            _graphics.TwoPageBkgd.Disable();
            _graphics.LeftArrow.Disable();
            _graphics.RightArrow.Disable();
            _graphics.LeftCurl.Disable();
            _graphics.RightCurl.Disable();
            _graphics.CloseButton.Disable();

            base.Disable();
        }
        public override void Enable()
        {
            _graphics.FirstPageBkgd.Enable();
            _graphics.TwoPageBkgd.Enable();
            _graphics.LeftArrow.Enable();
            _graphics.RightArrow.Enable();
            _graphics.LeftCurl.Enable();
            _graphics.RightCurl.Enable();
            _graphics.CloseButton.Enable();

            base.Enable();
        }

        #endregion Enable/Disable Page Turn Graphics

        #region Visibility Status Data

        // Give the client code a way to ask whether or not the passage book is visible so it can defer showing other UI
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                // Only the small arrows follow this flag. The curls and the close button keep
                // their own visibility.
                _graphics.LeftArrow.Visible = value;
                _graphics.RightArrow.Visible = value;

                if (value == true)
                {
                    ShowCurrentPages(CurrentRightPage);
                    ShowBackground();
                }
                else
                {
                    // HidePreviousPages is reused with the current index, hiding the pages that
                    // are showing now.
                    HidePreviousPages(CurrentRightPage);
                    HideBackground();
                }
            }
        }
        #endregion Visibility Status Data


        public override AudioWaitEvent PlayTitleAudio()
        {
            // TitleAudio was loaded only under the same data set and OmitTitle conditions, so it
            // is never played while unset.
            if (Data.DataSet < 1000 && !Data.OmitTitle && !IsInFeedbackMode)
                return Activity.AudioManager.Play(TitleAudio);
            return null;
        }

        public override AudioWaitEvent PlayParagraphs()
        {
            // Only play audio for current paragraph being displayed on the page
            if (Activity.DataSet < 1000 && !IsInFeedbackMode)
            {
                //Since the left page is the lower number, make sure to start with the right page
                int spreadIndex = CurrentRightPage / 2 - 1;
                int startIndex = Data.StartingParagraphNums[spreadIndex];
                int endIndex = Data.EndingParagraphNums[spreadIndex];
                // The ending number is exclusive. Start 0 and end 3 queue ParagraphAudios 0, 1 and
                // 2 ("paragraph1" to "paragraph3"), and equal numbers give an empty sequence.
                IAudio[] audios = new IAudio[endIndex - startIndex];
                for (int i = startIndex; i < endIndex; i++)
                    audios[i-startIndex] = ParagraphAudios[i];
                
                return Activity.AudioManager.Play(new AudioSequence(audios));
            }
            return null;
        }
    }

    public class PageSizeChangedEventArgs : EventArgs
    {
        public readonly PageSize OldSize;
        public readonly PageSize NewSize;

        public PageSizeChangedEventArgs(PageSize oldSize, PageSize newSize)
        {
            OldSize = oldSize;
            NewSize = newSize;
        }
    }
}
