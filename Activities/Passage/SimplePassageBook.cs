/*
 * Shows a passage as a book laid out two pages at a time: CurrentRightPage indexes the right-hand
 * page, and the page before it sits on the left. The constructor gives each page the book title
 * and sets it up. Initialize places the shared backgrounds and the corner curl, then initializes
 * each page. Enable, Disable and Dispose pass through to the graphics and to every page. The
 * protected overrides hide a spread, step the index by two, show a spread and switch backgrounds
 * for the base class's page turn.
 */
using Imagine.Interface.Collections;
using Imagine.Interface.Common;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;

namespace Imagine.Activities.Passage
{
    public class SimplePassageBook : PassageBook, IDisposable
    {
        private const int BOOK_ZINDEX = 1;
        private const int CORNER_ZINDEX = 2;
        /// <summary>
        /// Shared origin used to place both full-screen backgrounds.
        /// </summary>
        private readonly QuaviTix.Point ZERO_ZERO = new QuaviTix.Point(0, 0);
        private readonly SimplePassageGraphics _graphics;
        public List<PassagePage> Pages { get; set; }
        public bool IsOnFirstPage
        {
            // The count check comes before indexing, so an index past the end gives false instead
            // of throwing.
            get { return (Pages.Count > CurrentRightPage && Pages[CurrentRightPage].IsFirstPage); }
        }
        public bool IsOnLastPage
        {
            // With 5 pages this turns true once CurrentRightPage reaches 4. With an empty list
            // Count - 1 is -1, so it is already true at 0.
            get { return (CurrentRightPage >= (Pages.Count - 1)); }
        }
        public int CurrentLeftPage
        {
            // This is -1 while the book is on page 0, where there is no left page.
            get { return (CurrentRightPage - 1); }
        }
        public SimplePassageGraphics PageGraphics
        {
            get { return _graphics; }
        }

        public SimplePassageBook(Activity activity, string bookTitle, List<PassagePage> pages, IAudio titleAudio, List<IAudio> pageAudios, SimplePassageGraphics graphics) : base(activity)
        {
            this.Pages = pages;
            this._graphics = graphics;
            this.CurrentRightPage = 0;
            foreach (PassagePage page in pages)
            {
                // The title is assigned before SetUpPage so that set-up can use it.
                page.PassageTitle = bookTitle;
                page.SetUpPage();
            }
            TitleAudio = titleAudio;
            ParagraphAudios = pageAudios;
        }

        public override void Initialize()
        {
            _graphics.FirstPageBkgd.Location = ZERO_ZERO;
            _graphics.FirstPageBkgd.ZIndex = BOOK_ZINDEX;
            _graphics.FirstPageBkgd.Visible = true;

            _graphics.RightCornerCurl.Location = new QuaviTix.Point(711, 3);
            _graphics.RightCornerCurl.ZIndex = CORNER_ZINDEX;
            // The curl starts hidden; ShowCurrentPages makes it visible when a later spread
            // exists.
            _graphics.RightCornerCurl.Visible = false;

            _graphics.TwoPageBkgd.Location = ZERO_ZERO;
            _graphics.TwoPageBkgd.ZIndex = BOOK_ZINDEX;
            _graphics.TwoPageBkgd.Visible = false;

            foreach (PassagePage page in this.Pages)
            {
                page.Initialize();
            }
        }

        public override void SetUpEvents()
        {
            InitializeCornerMouseEvents(_graphics.RightCornerCurl, true);
        }

        private void InitializeCornerMouseEvents(IGraphic corner, bool forward)
        {
            // Pressing only highlights the curl and releasing only unhighlights it.
            corner.PressBegan += (s, e) => { corner.Highlight(); };
            corner.PressEnded += (s, e) => { corner.Unhighlight(); };
        }

        public override void Enable()
        {
            base.Enable();
            EnablePageCurls();
            foreach (var page in this.Pages)
            {
                page.Enable();
            }
        }

        public override void Disable()
        {
            base.Disable();
            DisablePageCurls();
            foreach (var page in this.Pages)
            {
                page.Disable();
            }
        }

        public void EnablePageCurls()
        {
            _graphics.RightCornerCurl.Enable();
        }

        public void DisablePageCurls()
        {
            _graphics.RightCornerCurl.Disable();
        }

        public int GetCurrentPageWordCount()
        {
            int wordCount = 0;
            // Example: with 5 pages at index 3, pages 3 and 2 are summed; at index 0 only page 0
            // counts.
            if (CurrentRightPage < Pages.Count)
            {
                wordCount += Pages[CurrentRightPage].GetWordCount();
            }

            int currentLeft = CurrentRightPage - 1;
            if (currentLeft >= 0)
            {
                wordCount += Pages[currentLeft].GetWordCount();
            }

            return wordCount;
        }

        public void StartFlashingRightCorner()
        {
            _graphics.RightCornerCurl.StartFlashing();
        }

        public void StopFlashingRightCorner()
        {
            _graphics.RightCornerCurl.StopFlashing();
        }

        public override void PageTurn(bool forward)
        {
            // Audio and flashing stop even when the turn is refused.
            Activity.AudioManager.InterruptAllAudio();
            StopFlashingRightCorner();

            // On the last spread the turn is not passed to the base in either direction.
            if (IsOnLastPage == false)
            {
                base.PageTurn(forward);
            }
        }

        #region Protected Methods

        /// <summary>
        /// Returns false when it newly marks something visited and true when the spread had nothing
        /// new. Checks run in order: both pages, then the right page alone, then the left page
        /// alone. Example: at index 2 with pages 1 and 2 unvisited, both are marked and false is
        /// returned; a second call returns true.
        /// </summary>
        protected override bool UpdateCurrentPageVisited()
        {
            if (Pages.Count > CurrentRightPage &&
                CurrentRightPage > 0 &&
                Pages[CurrentRightPage] != null &&
                Pages[CurrentRightPage - 1] != null &&
                !Pages[CurrentRightPage].Visited)
            {
                Pages[CurrentRightPage].Visited = true;
                Pages[CurrentRightPage - 1].Visited = true;
                return false;
            }

            if (Pages.Count > CurrentRightPage &&
                Pages[CurrentRightPage] != null &&
                !Pages[CurrentRightPage].Visited)
            {
                Pages[CurrentRightPage].Visited = true;
                return false;
            }

            // This branch also covers the left page when the right index has run past the end of
            // the list.
            if (Pages.Count > CurrentRightPage - 1 &&
                CurrentRightPage > 0 &&
                Pages[CurrentRightPage - 1] != null &&
                !Pages[CurrentRightPage - 1].Visited)
            {
                Pages[CurrentRightPage - 1].Visited = true;
                return false;
            }

            return true;
        }

        protected override void HidePreviousPages(int previousPage)
        {
            // hide previous page(s)
            if (previousPage >= 0 && previousPage < Pages.Count)
            {
                Pages[previousPage].Hide();
            }
            if ((previousPage - 1) >= 0 && (previousPage - 1) < Pages.Count)
            {
                Pages[previousPage - 1].Hide();
            }
        }

        protected override void UpdateCurrentRightPageIndex(bool forward)
        {
            // change current page(s)
            if (forward)
            {
                this.CurrentRightPage += 2;
            }
            else
            {
                this.CurrentRightPage -= 2;
                // Backward turns clamp at 0, so index 1 goes to 0. Forward turns are not clamped:
                // with 4 pages, index 2 goes to 4 and only page 3 exists.
                if (this.CurrentRightPage < 0)
                {
                    this.CurrentRightPage = 0;
                }
            }
        }

        protected override void ShowCurrentPages(int currentPage)
        {
            // display next page(s)
            if (currentPage >= 0 && currentPage < Pages.Count)
            {
                Pages[currentPage].Show();
            }
            if ((currentPage - 1) >= 0 && (currentPage - 1) < Pages.Count)
            {
                Pages[currentPage - 1].Show();
            }

            //based on condition update the state of the buttons
            if (currentPage >= Pages.Count - 1)
            {
                DisablePageCurls();
                _graphics.RightCornerCurl.Visible = false;
            }
            else
            {
                EnablePageCurls();
                _graphics.RightCornerCurl.Visible = true;
            }
        }

        protected override void UpdateBackground(int previousPage, bool forward)
        {
            // backgrounds
            if (previousPage == 0)
            {
                _graphics.FirstPageBkgd.Visible = false;
                _graphics.TwoPageBkgd.Visible = true;
            }
        }

        public override AudioWaitEvent PlayParagraphs()
        {
            // Clips are matched to left-page indexes. At right index 3 clip 2 plays, and index 0
            // plays nothing. Callers must handle the null returned when no clip applies.
            if (ParagraphAudios.Count > 0)
            {
                if (CurrentRightPage > 0 &&
                    CurrentRightPage <= ParagraphAudios.Count)
                {
                    return Activity.AudioManager.Play(ParagraphAudios[CurrentRightPage - 1], false);
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Releases the three shared graphics and then each page.
        /// </summary>
        public void Dispose()
        {
            _graphics.FirstPageBkgd.Dispose();
            _graphics.TwoPageBkgd.Dispose();
            _graphics.RightCornerCurl.Dispose();

            foreach (PassagePage page in this.Pages)
            {
                page.Dispose();
            }
        }
    }
}
