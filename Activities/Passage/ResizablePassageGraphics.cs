/*
 * Builds the sprites for a passage book view from one media set: two page backgrounds parented to
 * a transparent 800x600 rectangle, plus arrows, a close button and page curls. Each graphic gets a
 * highlight sprite loaded from its media name plus "_hi" and parented to that graphic. The left
 * arrow and left curl reuse the right-facing media and are mirrored only in Initialize. Initialize
 * must therefore run after construction and before the sprites are shown. Download wraps this
 * object in a DownloadWaitEvent, which uses IsDownloaded to report readiness.
 */
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.LogUtilities;
using Imagine.Interface.Media;
using Imagine.Interface.Network;
using Imagine.Interface.Service;
using Imagine.Interface.Service.PinService;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Passage
{
    public class ResizablePassageGraphics : IDownloadable
    {
        private readonly string firstPageMediaName = "endpage";
        private readonly string twoPageMediaName = "book";
        private readonly string rightArrowMediaName = "right_arrow";
        private readonly string closeButtonMediaName = "close_glossary";
        private readonly string rightPageCurlMediaName = "page_curl_right";

        /// <summary>
        /// Position given to the close button in Initialize.
        /// </summary>
        public readonly Point CLOSE_BUTTON_LOCATION = new Point(645, 26);

        public IRectangleSprite ParentRectangle;
        public IGraphic FirstPageBkgd;
        public IGraphic TwoPageBkgd;
        public IGraphic LeftArrow;
        public IGraphic RightArrow;
        public IGraphic CloseButton;
        public IGraphic RightCurl;
        public IGraphic LeftCurl;

        public ResizablePassageGraphics(IRectangleFactory rectangleFactory,
                                        IGraphicFactory graphicFactory,
                                        IMediaSet mediaSet)
        {
            // The rectangle is made with every colour channel zero, including alpha, so it is
            // invisible. It serves only as the parent of the two page backgrounds.
            ParentRectangle = rectangleFactory.Create(null);
            ParentRectangle.Location = new Point(800, 0);
            ParentRectangle.Width = 800;
            ParentRectangle.Height = 600;
            ParentRectangle.SetColor(new Color(0, 0, 0, 0));

            FirstPageBkgd = graphicFactory.Create(mediaSet, firstPageMediaName, ParentRectangle);
            FirstPageBkgd.HighlightSprite = graphicFactory.Create(mediaSet, firstPageMediaName + "_hi", FirstPageBkgd);

            TwoPageBkgd = graphicFactory.Create(mediaSet, twoPageMediaName, ParentRectangle);
            TwoPageBkgd.HighlightSprite = graphicFactory.Create(mediaSet, twoPageMediaName + "_hi", TwoPageBkgd);

            // The arrows, close button and curls are created without a parent, unlike the two
            // backgrounds.
            RightArrow = graphicFactory.Create(mediaSet, rightArrowMediaName);
            RightArrow.HighlightSprite = graphicFactory.Create(mediaSet, rightArrowMediaName + "_hi", RightArrow);

            // Loads the same media as the right arrow; Initialize mirrors it so that it points
            // left.
            LeftArrow = graphicFactory.Create(mediaSet, rightArrowMediaName);
            LeftArrow.HighlightSprite = graphicFactory.Create(mediaSet, rightArrowMediaName + "_hi", LeftArrow);

            CloseButton = graphicFactory.Create(mediaSet, closeButtonMediaName);
            CloseButton.HighlightSprite = graphicFactory.Create(mediaSet, closeButtonMediaName + "_hi", CloseButton);

            RightCurl = graphicFactory.Create(mediaSet, rightPageCurlMediaName);
            RightCurl.HighlightSprite = graphicFactory.Create(mediaSet, rightPageCurlMediaName + "_hi", RightCurl);

            LeftCurl = graphicFactory.Create(mediaSet, rightPageCurlMediaName);
            LeftCurl.HighlightSprite = graphicFactory.Create(mediaSet, rightPageCurlMediaName + "_hi", LeftCurl);
        }

        /// <summary>
        /// Mirrors each left-hand graphic together with its highlight so the two stay aligned. It
        /// then shrinks the close button to 0.67 scale, hides it and moves it to
        /// CLOSE_BUTTON_LOCATION.
        /// </summary>
        public void Initialize()
        {
            LeftArrow.FlipHorizontally();
            LeftArrow.HighlightSprite.FlipHorizontally();

            LeftCurl.FlipHorizontally();
            LeftCurl.HighlightSprite.FlipHorizontally();

            CloseButton.Resize(0.67);
            CloseButton.Visible = false;
            CloseButton.Location = CLOSE_BUTTON_LOCATION;
        }

        /// <summary>
        /// Requires the two backgrounds themselves and each of the other five graphics together
        /// with its highlight. The highlights are cast to IDownloadable to read their state.
        /// </summary>
        public bool IsDownloaded
        {
            get
            {
                return FirstPageBkgd.IsDownloaded
                    && TwoPageBkgd.IsDownloaded
                    && RightArrow.IsDownloaded
                    && ((IDownloadable)RightArrow.HighlightSprite).IsDownloaded
                    && LeftArrow.IsDownloaded
                    && ((IDownloadable)LeftArrow.HighlightSprite).IsDownloaded
                    && CloseButton.IsDownloaded
                    && ((IDownloadable)CloseButton.HighlightSprite).IsDownloaded
                    && RightCurl.IsDownloaded
                    && ((IDownloadable)RightCurl.HighlightSprite).IsDownloaded
                    && LeftCurl.IsDownloaded
                    && ((IDownloadable)LeftCurl.HighlightSprite).IsDownloaded;
            }
        }

        /// <summary>
        /// Returns an event built on this object, whose IsDownloaded property reports when the
        /// media are ready.
        /// </summary>
        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        public IMediaElementLoader MediaElementLoader
        {
            get;
            private set;
        }
    }
}
