using Assets.Source.Framework.Components.Implementation;
using Imagine.Interface.Framework;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until a book page's media (background and text boxes) has downloaded and the page
    /// has been laid out.
    /// </summary>
    public class DownloadPageWaitEvent : DownloadWaitEvent
    {
        private readonly IPage _page;

        public DownloadPageWaitEvent(IPage page)
            : base(null)
        {
            _page = page;
        }

        public override bool IsDownloaded
        {
            get
            {
                var page = _page as Page;
                return page == null || (page.IsDownloaded && page.IsLayedOut);
            }
        }
    }
}
