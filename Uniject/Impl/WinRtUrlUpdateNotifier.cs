/*
 * Raises UrlChanged when the launch URL read from the reader differs from the last one seen. It
 * checks at construction and each time the application window is activated, while Start reports
 * the current URL unconditionally.
 */
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class WinRtUrlUpdateNotifier : ComponentBase, IUrlUpdateNotifier
    {
        private readonly ILaunchUrlReader _urlReader;
        private readonly IApplication _application;
        /// <summary>
        /// Static, so the last URL is shared by every instance and survives when one is disposed
        /// and another is created.
        /// </summary>
        private static string _lastUrl;

        public WinRtUrlUpdateNotifier(GameObjectBase gameObject, ILaunchUrlReader urlReader, IApplication application) : base(gameObject)
        {
            _urlReader = urlReader;
            _application = application;
            _application.WindowActivated += ApplicationOnWindowActivated;
            // No outside handler can be attached during construction, so this first check cannot
            // notify them. It records a differing URL for later comparisons.
            CheckUrl();
        }

        public event System.EventHandler<UrlEventArgs> UrlChanged;

        public override void Dispose()
        {
            _application.WindowActivated -= ApplicationOnWindowActivated;
            base.Dispose();
        }

        private void ApplicationOnWindowActivated(object sender, System.EventArgs e)
        {
            CheckUrl();
        }

        public void Start()
        {
            _lastUrl = _urlReader.LaunchUrl;
            UrlChanged.RaiseEvent(this, new UrlEventArgs(_lastUrl));
        }

        private void CheckUrl()
        {
            var url = _urlReader.LaunchUrl;
            // String equality, so two nulls also count as unchanged; the stored value is updated
            // only after handlers run.
            if (_lastUrl == url) return;
            UrlChanged.RaiseEvent(this, new UrlEventArgs(url));
            _lastUrl = url;
        }
    }
}
