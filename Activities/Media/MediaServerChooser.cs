/*
 * Picks one media server to download from and hands it to every waiting caller. The first
 * GetBestMediaServer call with no cached choice queues its callback and starts a search. The
 * search fetches the server list if the session has none, then opens a test download of the given
 * file against every server. Update polls those downloads under the same lock and picks the
 * best-priority server that has finished or started receiving data. It falls back to the default
 * remote prefix when every download fails or runs past 30 seconds. The choice is written to the
 * session and passed to all queued callbacks, and it stays until ClearBestMediaServer resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Debug = UnityEngine.Debug;

namespace Imagine.Activities.Media
{
    public class MediaServerChooser : ComponentBase, IMediaServerChooser
    {
        private readonly ILogger _logger;
        private readonly ISessionData _sessionData;
        private readonly IMediaServerLocator _mediaServerLocator;
        private readonly IWebClientFactory _webClientFactory;
        private readonly IDateTime _dateTime;
        private readonly CustomDimensionsProvider _customDimensionsProvider;
        /// <summary>
        /// Callbacks queued while a search runs; all of them receive the same result in
        /// DoneFindingBestMediaServer, and the list is then cleared.
        /// </summary>
        private readonly List<Action<Uri>> _callbacks;
        /// <summary>
        /// One test download per candidate server for the current search; rebuilt by
        /// MakeServerRequests and disposed and cleared when the search ends.
        /// </summary>
        private readonly List<Request> _requests;
        /// <summary>
        /// Keeps a second search from starting while one is running; FindBestServer checks it and
        /// DoneFindingBestMediaServer resets it.
        /// </summary>
        private readonly VolatileFlag _findingBestServer;
        /// <summary>
        /// Guards _bestMediaServer, _callbacks and _requests, which are touched by callers, the
        /// locator continuation and Update.
        /// </summary>
        private readonly object _lock;

        /// <summary>
        /// Per-request timeout, measured from the start time the whole search shares.
        /// </summary>
        private readonly TimeSpan MaxRequestDuration = new TimeSpan(0, 0, 30);

        /// <summary>
        /// The cached choice: while it is non-null, callers are answered at once and Update does
        /// nothing.
        /// </summary>
        protected Uri _bestMediaServer;

        public MediaServerChooser(ILogger logger,
                                  ISessionData sessionData,
                                  IMediaServerLocator mediaServerLocator,
                                  IWebClientFactory webClientFactory,
                                  GameObjectBase gameObject,
                                  IDateTime dateTime,
                                  CustomDimensionsProvider customDimensionsProvider)
            : base(gameObject)
        {
            gameObject.Name = "MediaServerChooser";
            _logger = logger;
            _sessionData = sessionData;
            _mediaServerLocator = mediaServerLocator;
            _webClientFactory = webClientFactory;
            _dateTime = dateTime;
            _customDimensionsProvider = customDimensionsProvider;
            // Refreshed here and again whenever the chosen server changes.
            _customDimensionsProvider.PopulateDimensions();
            _callbacks = new List<Action<Uri>>();
            _requests = new List<Request>();
            _findingBestServer = new VolatileFlag();
            _lock = new object();

            string bestMediaServerString = null;
            if (!string.IsNullOrEmpty(_sessionData.MediaServerInfo.BestMediaServer))
            {
                bestMediaServerString = _sessionData.MediaServerInfo.BestMediaServer;
            }

            if (!string.IsNullOrEmpty(bestMediaServerString))
            {
                // A server remembered in the session is reused without a new search. A bare host
                // name gets an http scheme so UriBuilder reads it as a host rather than a relative
                // path.
                if (!bestMediaServerString.Contains("http://") && !bestMediaServerString.Contains("https://"))
                {
                    bestMediaServerString = "http://" + bestMediaServerString;
                }

                _bestMediaServer = new UriBuilder(bestMediaServerString).Uri;
            }
        }

        public void GetBestMediaServer(string fileToDownload, Action<Uri> callback)
        {
            lock (_lock)
            {
                if (_bestMediaServer != null)
                {
                    // The callback runs while the lock is held.
                    callback(_bestMediaServer);
                    return;
                }

                // The callback is queued before the search starts, so a search that finishes
                // synchronously still finds it.
                _callbacks.Add(callback);
                FindBestServer(fileToDownload);
            }
        }

        private void FindBestServer(string fileToDownload)
        {
            // A search is already running; the callback just queued will be served when that
            // search ends.
            if (!_findingBestServer.IsFirstRequest())
            {
                return;
            }

            _logger.Debug("Finding best media server.");

            // The locator is asked only when the session list is empty; once filled, the list is
            // reused by later searches.
            if (!_sessionData.MediaServerInfo.MediaServers.Any())
            {
                // ExecuteSynchronously runs the continuation on the thread that completes the
                // locator task. Taking the lock again on the same thread is allowed because
                // Monitor locks are reentrant.
                _mediaServerLocator.GetMediaServers().ContinueWith(task =>
                {
                    lock (_lock)
                    {
                        var servers = task.Result;
                        if (servers == null || !servers.Any())
                        {
                            SetBestMediaServer(new Uri(MediaPathResolver.DefaultRemoteMediaPrefix));
                            DoneFindingBestMediaServer();
                        }
                        else
                        {
                            foreach (var server in servers)
                            {
                                // The trailing slash makes server.Url + fileToDownload a path
                                // under the server's media folder, e.g. .../media/ plus
                                // ab/ab12.png.
                                if (!server.Url.EndsWith("/"))
                                {
                                    server.Url += "/";
                                }

                                _sessionData.MediaServerInfo.MediaServers.Add(server);
                            }

                            MakeServerRequests(fileToDownload);
                        }
                    }
                }, TaskContinuationOptions.ExecuteSynchronously);
            }
            else
            {
                MakeServerRequests(fileToDownload);
            }
        }

        private void MakeServerRequests(string fileToDownload)
        {
            _logger.Info("Searching for best media server");
            _requests.Clear();
            // All requests share one start time, so the 30-second limit applies to the search as a
            // whole.
            var startTime = _dateTime.Now;

            foreach (var server in _sessionData.MediaServerInfo.MediaServers)
            {
                var file = server.Url + fileToDownload;
                _logger.DebugFormat("Testing media server with URL: {0}", file);
                // No explicit start call follows; Update only reads IsDone, Progress and Error on
                // the client.
                var webClient = _webClientFactory.Create(file, CallFlags.IgnoreAndCacheInvalidCertificate);
                try
                {
                    // new Uri throws UriFormatException, which derives from FormatException, for a
                    // malformed URL, and that server is then skipped.
                    var request = new Request
                    {
                        StartTime = startTime,
                        WebClient = webClient,
                        Uri = new Uri(server.Url),
                        Priority = server.Priority
                    };

                    _requests.Add(request);
                }
                catch (FormatException)
                {
                    _logger.WarnFormat("Invalid media server returned: {0} -- ignoring", server.Url);
                }
            }

            // With nothing to poll, Update would never end the search, so the default is chosen at
            // once.
            if (!_requests.Any())
            {
                SetBestMediaServer(new Uri(MediaPathResolver.DefaultRemoteMediaPrefix));
                DoneFindingBestMediaServer();
            }
        }

        private class Request
        {
            public IWebClient WebClient { get; set; }

            public Uri Uri { get; set; }

            public DateTime StartTime;

            public byte Priority { get; set; }
        }

        private void DoneFindingBestMediaServer()
        {
            // Disposing every client also stops the losing downloads once a winner is picked.
            foreach (var request in _requests)
            {
                if (request.WebClient.Error != null)
                {
                    _logger.Warning("Not using " + request.Uri + " because it failed: " + request.WebClient.Error);
                }

                request.WebClient.Dispose();
            }

            _requests.Clear();
            
            // Callbacks run after _requests is cleared. The Reset comes last, so a new search can
            // start only after every waiting caller has been served.
            foreach (var callback in _callbacks)
            {
                callback(_bestMediaServer);
            }

            _callbacks.Clear();
            _findingBestServer.Reset();
        }

        protected override void Update()
        {
            base.Update();

            lock (_lock)
            {
                if (_bestMediaServer != null)
                {
                    return;
                }

                if (!_requests.Any())
                {
                    return;
                }

                // A server counts as responsive once its download has finished or made any
                // progress, with no error.
                var validRequests = _requests.Where(r => (r.WebClient.IsDone || r.WebClient.Progress > 0) && r.WebClient.Error == null).ToList();

                // A lower byte value means a higher priority; 255 is the starting value for the
                // minimum search.
                byte highestPriority = 255;

                foreach (var validRequest in validRequests)
                {
                    if (validRequest.Priority < highestPriority)
                    {
                        highestPriority = validRequest.Priority;
                    }
                }

                // Among responsive servers of the best priority, the one with the most progress
                // wins. Example: a priority-1 server at 0.2 progress beats a priority-2 server at
                // 1.0.
                var request = validRequests.Where(x => x.Priority == highestPriority).OrderByDescending(r => r.WebClient.Progress).FirstOrDefault();
                if (request != null)
                {
                    SetBestMediaServer(request.Uri);
                    DoneFindingBestMediaServer();
                    return;
                }

                var now = _dateTime.Now;
                // && binds tighter than ||. The fallback happens only when every request has
                // either completed with an error or exceeded 30 seconds, so a slow server still
                // within the limit keeps the search alive.
                if (_requests.All(r => r.WebClient.IsDone && r.WebClient.Error != null || now - r.StartTime > MaxRequestDuration))
                {
                    _logger.Warning("All media servers errored or timed out, using default media server");
                    SetBestMediaServer(new Uri(MediaPathResolver.DefaultRemoteMediaPrefix));
                    DoneFindingBestMediaServer();
                }
            }
        }

        /// <summary>
        /// A null server is stored in the session as an empty string. MediaPathResolver reads the
        /// session value when it first resolves its remote prefix.
        /// </summary>
        private void SetBestMediaServer(Uri bestMediaServer)
        {
            _bestMediaServer = bestMediaServer;
            string bestMediaServerString;
            if (bestMediaServer == null)
            {
                bestMediaServerString = string.Empty;
            }
            else
            {
                bestMediaServerString = bestMediaServer.ToString();
                _logger.DebugFormat("Using media server: {0}", bestMediaServerString);
            }

            _sessionData.MediaServerInfo.BestMediaServer = bestMediaServerString;
            _customDimensionsProvider.PopulateDimensions();
        }

        /// <summary>
        /// After clearing, the next GetBestMediaServer starts a new search that reuses the
        /// session's server list.
        /// </summary>
        public void ClearBestMediaServer()
        {
            lock (_lock)
            {
                SetBestMediaServer(null);
            }
        }

        public override void Dispose()
        {
        }
    }
}
