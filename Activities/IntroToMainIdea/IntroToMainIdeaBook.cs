/*
 * Lays out story pages as a row of small thumbnails and enlarges one page at a time over a dimmed
 * screen, tracking the enlarged page in _maximizedPageNumber, which is -1 when none is enlarged.
 * Pressing a thumbnail enlarges it; pressing the dim layer or the close button shrinks it again.
 * ReadPage enlarges a page if needed and passes its text and a chosen clip to a caller-supplied
 * highlight callback.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.IntroToMainIdea
{
    public class IntroToMainIdeaBook : System.IDisposable
    {
        private readonly IRectangleSprite _dim;
        private readonly IRectangleSprite _border;
        private readonly IButtonSprite _closeButton;
        private readonly Page[] _pages;
        private int _maximizedPageNumber;

        public IntroToMainIdeaBook(Interface.Factory.ITextFactory textFactory, Interface.Factory.IRectangleFactory rectangleFactory, IButtonSprite closeButton, Page[] pages)
        {
            _closeButton = closeButton;
            _pages = pages;
            _dim = rectangleFactory.Create();
            // The dim layer is an 800 by 600 translucent black sheet with ZIndex 5, placed under
            // the border (6), the enlarged page (10) and the close button (11).
            _dim.SetColor(new QuaviTix.Color(0, 0, 0, 175));
            _dim.Width = 800;
            _dim.Height = 600;
            _dim.Location = new QuaviTix.Point(0, 0);
            _dim.ZIndex = 5;
            _dim.Visible = false;
            _dim.Pressed += (s, e) => MinimizePage(_maximizedPageNumber);
            _dim.Enable();

            _border = rectangleFactory.Create();
            _border.SetColor(new QuaviTix.Color(70, 179, 186));
            _border.Width = 654;
            _border.Height = 491.50f;
            // The border starts 2 pixels up and left of the enlarged page at (75, 56.25) and is 4
            // pixels larger in each direction, giving a 2-pixel frame around the 650 by 487.5
            // page.
            _border.Location = new QuaviTix.Point(75, 56.25f) + new QuaviTix.Point(-2, -2);
            _border.ZIndex = 6;
            _border.Visible = false;

            _closeButton.Location = new QuaviTix.Point(722, 59.25f);
            _closeButton.ZIndex = 11;
            _closeButton.Visible = false;
            _closeButton.Pressed += (s, e) => MinimizePage(_maximizedPageNumber);
            _closeButton.Enable();

            for (int i = 0; i < pages.Length; ++i)
            {
                int pageNumber = i;
                Page page = _pages[pageNumber];

                // Labels each page as "number/total", e.g. "1/3", with the text attached to that
                // page's background.
                page.PageNumberText = textFactory.Create((i + 1) + "/" + _pages.Length, page.Background);
                page.PageNumberText.SetColor(255, 255, 255, 255);

                page.Background.Pressed += (s, e) => MaximizePage(pageNumber);
                page.Background.Enable();

                // MinimizePage returns early unless it is given the enlarged page, so each page is
                // briefly marked as enlarged to force its thumbnail layout; after the loop the
                // value is -1 again.
                _maximizedPageNumber = pageNumber;
                MinimizePage(i);
            }
        }

        /// <summary>
        /// Returns early for -1 or for a page that is not the enlarged one, so calling it when
        /// nothing is enlarged does nothing.
        /// </summary>
        private void MinimizePage(int pageNumber)
        {
            if (_maximizedPageNumber != pageNumber || pageNumber == -1)
                return;

            Page page = _pages[pageNumber];
            page.Background.Resize(200, 150);
            // Thumbnails are 200 wide and sit 225 apart starting at x 75, so page index 2 lands at
            // x 525.
            page.Background.Location = new QuaviTix.Point(75 + pageNumber * 225, 25);
            page.Background.ZIndex = pageNumber;

            page.IText.FontSize = 4;
            // 3.25 is the ratio of the full 650 width to the 200 thumbnail width, so the text
            // keeps its layout at thumbnail scale.
            page.IText.Width = page.OriginalTextWidth / 3.25;
            page.IText.Location = page.OriginalTextLoc / 3.25;

            page.PageNumberText.FontSize = 4;
            page.PageNumberText.Location = new QuaviTix.Point(page.Background.Width - 2 * page.PageNumberText.Width, page.Background.Height - 2 * page.PageNumberText.Height);

            _dim.Visible = false;
            _border.Visible = false;
            _closeButton.Visible = false;

            _maximizedPageNumber = -1;
        }

        /// <summary>
        /// Does not shrink a previously enlarged page itself; ReadPage does that before calling it.
        /// </summary>
        private void MaximizePage(int pageNumber)
        {
            if (_maximizedPageNumber == pageNumber)
                return;

            Page page = _pages[pageNumber];
            page.Background.Resize(650, 487.5f);
            // Centres the page in the 800 by 600 screen, which puts a 650 by 487.5 page at (75,
            // 56.25).
            page.Background.Location = new QuaviTix.Point((800 - page.Background.Width) / 2, (600 - page.Background.Height) / 2);
            page.Background.ZIndex = 10;

            page.IText.FontSize = 16;
            page.IText.Width = page.OriginalTextWidth;
            page.IText.Location = page.OriginalTextLoc;

            page.PageNumberText.FontSize = 16;
            page.PageNumberText.Location = new QuaviTix.Point(page.Background.Width - 2 * page.PageNumberText.Width, page.Background.Height - 2 * page.PageNumberText.Height);

            _dim.Visible = true;
            _border.Visible = true;
            _closeButton.Visible = true;

            _maximizedPageNumber = pageNumber;
        }

        public Interface.Event.AudioWaitEvent ReadPage(int pageNumber, int audioNumber, System.Func<IText, IAudio, bool, Interface.Event.AudioWaitEvent> syncHighlight)
        {
            Page page = _pages[pageNumber];

            // True when this page still has to be enlarged; it is also passed as the callback's
            // reset flag, so word counts reset only when reading starts on a newly enlarged page.
            bool maximized = _maximizedPageNumber != pageNumber;
            if (maximized)
            {
                if (_maximizedPageNumber != -1)
                    MinimizePage(_maximizedPageNumber);

                MaximizePage(pageNumber);
                // The close button stays hidden while a page is being read aloud.
                _closeButton.Visible = false;
            }

            return syncHighlight(page.IText, page.Audios[audioNumber], maximized);
        }

        public void FinishedReading()
        {
            MinimizePage(_maximizedPageNumber);
        }

        public void Dispose()
        {
            _dim.Dispose();
            _border.Dispose();
        }
    }
}
