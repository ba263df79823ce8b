/*
 * Passes launch URLs and later URL changes to every registered handler. Start handles the
 * application's absolute URL, then a launch URL stored in preferences, then subscribes to each
 * notifier and starts it. HandleUrl skips null, empty and repeated URLs.
 */
using System;
using System.Collections.Generic;

using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

using Uniject;

namespace Imagine.Activities
{
    public class UrlDelegator: IDisposable {
        private readonly IEnumerable<IUrlHandler> _urlHandlers;
        private readonly IApplication _application;
        private readonly IPreferences _preferences;
        private readonly IEnumerable<IUrlUpdateNotifier> _urlUpdateNotifiers;
        private readonly ILogger _logger;

        /// <summary>
        /// Static, so the last handled URL is shared by all instances: a URL that one delegator
        /// handled is skipped by another until a different URL arrives.
        /// </summary>
        protected static string LastUrl;

        public UrlDelegator(List<IUrlHandler> urlHandlers, IApplication application, IPreferences preferences, List<IUrlUpdateNotifier> urlUpdateNotifiers, ILogger logger)
        {
            // The handler list is copied, so later changes to it do not affect this delegator; the
            // notifier list is kept as given.
            _urlHandlers = urlHandlers.ToArray();
            _application = application;
            _preferences = preferences;
            _urlUpdateNotifiers = urlUpdateNotifiers;
            _logger = logger;
        }

        public void Start()
        {
            var rawLaunchUrl = _application.AbsoluteUrl;
            HandleUrl(rawLaunchUrl);
			var launchUrl = _preferences.GetString("launchUrl");
			_preferences.DeleteKey("launchUrl");// Once we read it, it's done its job
			// If the stored URL equals the absolute URL just handled, the handlers run only once.
			HandleUrl(launchUrl);

            foreach (var urlUpdateNotifier in _urlUpdateNotifiers)
            {
                urlUpdateNotifier.UrlChanged += NotifierOnUrlChanged;
                urlUpdateNotifier.Start();
            }
        }

        private void NotifierOnUrlChanged(object sender, UrlEventArgs args)
        {
            HandleUrl(args.Url);
        }

        protected void HandleUrl(string url) {
            if (!String.IsNullOrEmpty(url) && url != LastUrl) {
                foreach(var urlHandler in _urlHandlers) {
                    urlHandler.HandleUrl(url);
                }
                LastUrl = url;
            }
        }

        public void Dispose()
        {
            foreach (var urlUpdateNotifier in _urlUpdateNotifiers)
            {
                urlUpdateNotifier.UrlChanged -= NotifierOnUrlChanged;
            }
        }
    }
}
