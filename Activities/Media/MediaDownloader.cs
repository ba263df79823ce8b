/*
 * Base class for loaders that get a media record from a local file or a remote media server, cache
 * it, and then call DownloadSucceeded or DownloadFailed. Load starts a fetch only when the
 * volatile flag allows. A local file is tried first; otherwise the server chooser picks a server
 * and SetupWebClient starts the request. HandleDownloadResult runs when the client completes and
 * retries on errors or failed caching. It switches from local to remote, or to another server
 * after three tries on one, and gives up only on the primary CDN. Final work is stored in
 * _finishTheJob and runs on the next CheckDownloadStatus poll, on the polling caller's thread.
 */
using System;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Media
{
    public abstract class MediaDownloader : MediaElementLoader
    {
        /// <summary>
        /// Used for switching servers in Retry. The CDN give-up test trips one step earlier, at
        /// MaxAttempts - 1.
        /// </summary>
        private const int MaxAttempts = 3;
        /// <summary>
        /// Used when the chooser supplies no URI. Failures stop retrying only while this is the
        /// current server.
        /// </summary>
        private const string PrimaryCdnUrl = "http://umedia.mediahost.example/media/";
        public string MediaPath { get; private set; }
        protected readonly ILogger Logger;
        protected readonly MediaPathResolver MediaPathResolver;
        private readonly IMediaServerChooser _mediaServerChooser;
        protected IWebClientFactory WebClientFactory;
        protected readonly IApplication Application;
        private readonly IMediaCacher _mediaCacher;
        protected readonly MediaRecord MediaRecord;
        protected volatile IWebClient WebClient;
        /// <summary>
        /// Load goes past its early return only when IsFirstRequest returns true. Retry calls Reset
        /// before it runs Load again.
        /// </summary>
        protected readonly VolatileFlag _downloading;
        protected INetworkEvents _networkEvents;
        /// <summary>
        /// Counts retries on the current server. It is reset on success, on a server change, and
        /// when switching after too many tries.
        /// </summary>
        protected int _attemptsForCurrentServer;
        private string _currentServer;

        /// <summary>
        /// Created on the first remote attempt and reported through StartedFetching. Its Url is
        /// replaced once a server is chosen.
        /// </summary>
        private RequestInfo _requestInfo;
        /// <summary>
        /// Set once a cache write passes verification, so the same bytes are not written again.
        /// </summary>
        private bool _hasAlreadyCached;
        /// <summary>
        /// Completion work kept until CheckDownloadStatus runs it. JobNeedsFinishing marks that it
        /// is still due.
        /// </summary>
        private Action _finishTheJob;
        protected bool JobNeedsFinishing;
        protected bool _isDownloaded;
        /// <summary>
        /// Ensures StartedFetching is sent once per remote fetch. It is cleared when a local load
        /// fails, so the remote attempt is reported.
        /// </summary>
        protected bool _hasAttempted;
        protected bool _loadingLocally;
        /// <summary>
        /// Once set, later Load calls skip the local file and go remote.
        /// </summary>
        protected bool _loadingLocallyFailed;
        protected readonly IStub Stub;

        protected MediaDownloader(MediaElementLoaderDependencies dependencies, MediaRecord mediaRecord)
        {
            Logger = dependencies.Logger;
            MediaPathResolver = dependencies.MediaPathResolver;
            _mediaServerChooser = dependencies.MediaServerChooser;
            WebClientFactory = dependencies.WebClientFactory;
            Application = dependencies.Application;
            _mediaCacher = dependencies.MediaCacher;
            MediaRecord = mediaRecord;
            Stub = dependencies.Stub;
            _networkEvents = dependencies.NetworkEvents;
            _downloading = new VolatileFlag();
            _attemptsForCurrentServer = 0;
        }

        public override void Load()
        {
            // After completion has run, Load only re-fires the completion event.
            if (_isDownloaded)
            {
                FireDownloadCompletedEvent();
                return;
            }

            // A Load call made while a fetch is already under way returns without doing anything.
            if (!_downloading.IsFirstRequest())
            {
                return;
            }

            if (FileExistsLocally() && !_loadingLocallyFailed)
            {
                _loadingLocally = true;
                MediaPath = MediaPathResolver.GetLocalUri(MediaRecord.Md5Url);
                WebClient = CreateWebClient();

                Logger.DebugFormat("Downloading {0} - {1}.", MediaRecord.Name, MediaPath);

                // Local files go through the same web client and result handling as remote ones.
                WebClient.CompletionTask.ContinueWith((client) =>
                {
                    HandleDownloadResult();
                }, TaskContinuationOptions.ExecuteSynchronously);
            }
            else
            {
                _loadingLocally = false;

                if (!_hasAttempted)
                {                    
                    // The URL is a placeholder until a server is chosen. GetProgress reads the
                    // live client, returning 0 before one exists.
                    _requestInfo = new RequestInfoAutoProgress()
                    {
                        FetchType = NetworkFetchType.WillLoad,
                        Url = "http://[determining best server]/" + MediaRecord.Md5Url,
                        Size = MediaRecord.FileSize,
                        GetProgress = () => WebClient == null ? 0 : WebClient.Progress
                    };
                    _networkEvents.StartedFetching(MediaRecord.Md5Url, _requestInfo); 
                }                

                // The server choice arrives through the SetupWebClient callback, so the request
                // may start after Load returns.
                _mediaServerChooser.GetBestMediaServer(MediaPathResolver.BuildMd5Path(MediaRecord.Md5Url), SetupWebClient);
            }
            // Set on both paths, so later Load calls do not repeat StartedFetching.
            _hasAttempted = true;
        }

        private string GetServerFromUri(Uri uri)
        {
            // A null URI falls back to the primary CDN.
            if (uri == null)
                uri = new Uri(PrimaryCdnUrl);
            return uri.ToString();
        }

        /// <summary>
        /// Relies on _requestInfo already existing; Load creates it on the first remote attempt.
        /// Retry's different-server path also comes here.
        /// </summary>
        private void SetupWebClient(Uri uri)
        {
            _currentServer = GetServerFromUri(uri);
            MediaPath = MediaPathResolver.BuildUri(_currentServer, MediaRecord.Md5Url);

            _requestInfo.Url = MediaPath;

            WebClient = CreateWebClient();

            Logger.DebugFormat("Downloading {0} - {1}.", MediaRecord.Name, MediaPath);

            WebClient.CompletionTask.ContinueWith((client) =>
            {
                HandleDownloadResult();
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        protected virtual IWebClient CreateWebClient()
        {
            return WebClientFactory.Create(MediaPath, CallFlags.None);
        }

        protected virtual bool FileExistsLocally()
        {
            return MediaPathResolver.FileExistsLocally(MediaRecord.Md5Url);
        }

        /// <summary>
        /// Example on the CDN with the same server chosen each time. Failure 1 has attempts 0 and
        /// retries (attempts becomes 1). Failure 2 has attempts 1 and retries (attempts becomes 2).
        /// Failure 3 has 2 ≥ 2, so it stops. Local loads never have the CDN as current server, so
        /// they always retry.
        /// </summary>
        protected bool ShouldStopRetrying()
        {
            var onCdn = PrimaryCdnUrl.Equals(_currentServer, StringComparison.InvariantCultureIgnoreCase);
            var tooManyAttempts = _attemptsForCurrentServer >= MaxAttempts - 1;
            return onCdn && tooManyAttempts;
        }

        protected virtual void Retry()
        {
            // The old client is disposed before any new one is created, whichever path follows.
            if (WebClient != null)
                WebClient.Dispose();
            WebClient = null;

            // A failed local file turns into a fresh remote Load, with the flags reset so that
            // Load is not short-circuited.
            if (_loadingLocally)
            {
                Logger.Warning("Failed to load local file " + MediaPath + ", attempting to fetch remote file");
                _loadingLocallyFailed = true;
                _loadingLocally = false;
                _hasAttempted = false;
                _downloading.Reset();
                Load();
            }
            else
            {
                _networkEvents.Retrying(MediaRecord.Md5Url);
                _mediaServerChooser.GetBestMediaServer(MediaPathResolver.BuildMd5Path(MediaRecord.Md5Url), (uri) =>
                {
                    var newServer = GetServerFromUri(uri);
                    // Compared as strings from GetServerFromUri, so a null URI matches a current
                    // CDN server.
                    if (newServer.Equals(_currentServer)) //on the same server
                    {
                        _attemptsForCurrentServer++;
                        // Example on a non-CDN server: after the third failed retry on it, the
                        // count reaches 3. The stored best server is cleared and Load asks the
                        // chooser again.
                        if (_attemptsForCurrentServer >= MaxAttempts) //on same server and fucked
                        {
                            Logger.Debug("Too many failed attempts, trying new media server.");
                            _attemptsForCurrentServer = 0;
                            _mediaServerChooser.ClearBestMediaServer();
                            _downloading.Reset();
                            Load();
                        }
                        else //on same server
                        {
                            // Same server, so the existing MediaPath is reused unchanged for the
                            // new client.
                            WebClient = CreateWebClient();
                            WebClient.CompletionTask.ContinueWith((client) =>
                            {
                                HandleDownloadResult();
                            }, TaskContinuationOptions.ExecuteSynchronously);

                            Logger.DebugFormat("Downloading {0} - {1}.", MediaRecord.Name, MediaPath);
                        }

                    }
                    else
                    {
                        // A different server resets the count, and SetupWebClient rebuilds
                        // MediaPath for it.
                        _attemptsForCurrentServer = 0;
                        SetupWebClient(uri);
                    }

                });
            }
        }

        /// <summary>
        /// Meant to be polled. The stored job runs once and is then cleared. Later polls with
        /// _isDownloaded set just re-fire the event.
        /// </summary>
        public override bool CheckDownloadStatus()
        {
            if (JobNeedsFinishing)
            {
                _finishTheJob();
                JobNeedsFinishing = false;
            }
            else if (_isDownloaded)
            {
                FireDownloadCompletedEvent();
            }
            return _isDownloaded;
        }

        /// <summary>
        /// Download errors and failed cache checks lead to a retry. Unauthorized access or IO
        /// errors while caching are logged and treated as success without a cached copy.
        /// </summary>
        protected virtual void HandleDownloadResult()
        {
            bool needToRetry = false;
            if (WebClient.Error != null)
            {
                Logger.DebugFormat("Failed to download [{0}]: {1}", MediaPath, WebClient.Error);
                needToRetry = true;
            }
            else
            {
                try
                {
                    var success = CacheIfStreamed();

                    if (!success)
                    {
                        Logger.WarnFormat("Failed to cache [{0}]. Retrying.", MediaPath);
                        needToRetry = true;
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    Logger.DebugFormat("Got UnauthorizedAccessException trying to cache [{0}]. Moving on without caching", MediaPath);
                }
                catch (System.IO.IOException)
                {
                    Logger.DebugFormat("Got IOException trying to cache [{0}]. Moving on without caching", MediaPath);
                }
            }

            if (needToRetry)
            {
                if (ShouldStopRetrying())
                {
                    Logger.ErrorFormat("Too many retries for [{0}], giving up and using stub", MediaPath);
                    // Network events are reported only for remote fetches.
                    if (!_loadingLocally)
                        _networkEvents.Failure(MediaRecord.Md5Url);
                    // Failure also sets _isDownloaded, so Load does not start again after giving
                    // up.
                    _finishTheJob = () =>
                    {
                        _isDownloaded = true;
                        DownloadFailed();
                        FireDownloadCompletedEvent();
                    };
                    JobNeedsFinishing = true;
                }
                else
                {
                    Logger.DebugFormat("Retrying.");
                    Retry();
                }
            }
            else
            {
                if (!_loadingLocally) { _networkEvents.Success(MediaRecord.Md5Url); }
                _attemptsForCurrentServer = 0;
                // The recheck after DownloadSucceeded means the event fires only if the subclass
                // callback left _isDownloaded true.
                _finishTheJob = () =>
                {
                    _isDownloaded = true;
                    DownloadSucceeded();
                    if (_isDownloaded)
                    {
                        FireDownloadCompletedEvent();
                    }
                };
                JobNeedsFinishing = true;
            }
        }
        
        /// <summary>
        /// Caches only when the client has finished without error; otherwise it does nothing.
        /// </summary>
        public override void EnsureCached()
        {
            if (WebClient != null && WebClient.IsDone && WebClient.Error == null)
            {
                CacheIfStreamed();
            }
        }

        /// <summary>
        /// Because forceCaching is true, the caching-mode test always passes, so caching depends
        /// only on not being cached yet and MediaPath not being local. It returns false when bytes
        /// are missing or verification fails, and true when nothing needed caching.
        /// </summary>
        protected virtual bool CacheIfStreamed()
        {
            bool forceCaching = true;
            if ((!forceCaching || Application.CachingMode != CachingMode.NoCaching) && !_hasAlreadyCached && !MediaPathResolver.IsLocalPath(MediaPath)) //must be streaming
            {
                if (WebClient.Bytes == null)
                    return false;

                Logger.DebugFormat("Caching streamed media: {0}", MediaRecord.Md5Url);

                var path = MediaPathResolver.GetLocalPath(MediaRecord.Md5Url);
                // With no local media folder there is nowhere to cache; the media is used uncached.
                if (string.IsNullOrEmpty(path))
                    return true;

                _hasAlreadyCached = _mediaCacher.Cache(path, WebClient.Bytes);

                return _hasAlreadyCached;
            }

            return true;
        }

        public override void MarkForRedownload()
        {
            MediaElement = null;
            // If completion was already stored, it is armed again. The next CheckDownloadStatus
            // then reruns it, setting _isDownloaded and calling the subclass callback again.
            if (_finishTheJob != null)
                JobNeedsFinishing = true;
            _isDownloaded = false;
        }

        /// <summary>
        /// Both callbacks run from the stored job, inside CheckDownloadStatus.
        /// </summary>
        protected abstract void DownloadFailed();

        protected abstract void DownloadSucceeded();

        #region IDisposable

        private bool _disposed;

        /// <summary>
        /// Perform cleanup while disposing
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Repeat Dispose calls do nothing, and the client is disposed only when disposing is
            // true.
            if (!_disposed)
            {
                if (disposing)
                {
                    if (WebClient != null)
                    {
                        WebClient.Dispose();
                        WebClient = null;
                    }
                }

                _disposed = true;
            }
        }

        #endregion IDisposable
    }
}
