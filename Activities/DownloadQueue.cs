/*
 * Runs a bounded set of concurrent media downloads, fed from a double-ended queue of pending
 * files. Callers enqueue files, call Start, then poll RefreshQueueAndCheckForCompletion. Polling
 * collects finished, failed and stalled downloads, raises FileDownloaded or DownloadError, and
 * refills free slots. Each download asks the media server chooser for a server before it begins,
 * and falls back to a fixed server when none is returned. Failures go back to the front of the
 * queue; when a file's attempts on one server run out, the chooser's best server is cleared so
 * another can be picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Media;
using QuaviTix;
using Imagine.Interface.Media;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Action = System.Action;

namespace Imagine.Activities
{
    public class DownloadQueue
    {
        /// <summary>
        /// Queued files start with MaxDownloadAttempts - 1 remaining because HandleFailedDownload
        /// tests with a post-decrement. That gives three tries, at counts 2, 1 and 0.
        /// </summary>
        public const int MaxDownloadAttempts = 3;
        /// <summary>
        /// Upper bound on entries in _webClients that FillDownloadQueue will start.
        /// </summary>
        private const int SimultaneousDownloads = 5;
        /// <summary>
        /// Used when the chooser returns no server. Once attempts on this server run out, the file
        /// is reported as failed instead of switching servers.
        /// </summary>
        private const string FallbackMediaServer = "http://media.lumenacademy.example/media/";
        /// <summary>
        /// One file's download state. It is a dictionary key by reference, and each retry creates a
        /// new object with an empty Server.
        /// </summary>
        private class QueuedFile
        {
            public QueuedFile()
            {
            }

            public string Server { get; set; }
            public string Url { get; set; }
            public string Dest { get; set; }
            public string MediaSetName { get; set; }
            public int RemainingAttempts { get; set; }
            public int Size { get; set; } // in bytes
            /// <summary>
            /// Stall detection uses these two fields: LastProgressChange moves only when the byte
            /// count changes.
            /// </summary>
            public int LastBytesDownloaded { get; set; }
            public DateTime LastProgressChange { get; set; }
            public bool IsArchive
            {
                get { return CompressionTypeUtil.GetCompressionType(Url) == CompressionType.ZIP; }
            }
        }

        /// <summary>
        /// Pending files. Failed ones go back to the front so they are retried before new work.
        /// </summary>
        private readonly Deque<QueuedFile> _filesToDownload = new Deque<QueuedFile>();
        private readonly ILogger _logger;
        /// <summary>
        /// Active downloads, including finished or failed ones that
        /// RefreshQueueAndCheckForCompletion has not yet collected. Its Count is what limits
        /// concurrency.
        /// </summary>
        private readonly Dictionary<QueuedFile, IFileDownloader> _webClients = new Dictionary<QueuedFile, IFileDownloader>();
        private readonly IFileDownloaderFactory _fileDownloaderFactory;
        private readonly IMediaServerChooser _mediaServerChooser;
        private readonly MediaPathResolver _mediaPathResolver;
        private readonly DownloadHash _downloadHash;
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Server used by the most recent download start. It is written in the chooser callback and
        /// compared there and in HandleFailedDownload; volatile keeps every read current.
        /// </summary>
        private volatile string _bestServer = string.Empty;
        /// <summary>
        /// Full URI of the last download started. The chooser callback sets it, and it is public so
        /// callers can read it.
        /// </summary>
        public volatile string LastQueued = string.Empty;

        public DownloadQueue(IDateTime dateTime, ILogger logger, IFileDownloaderFactory fileDownloaderFactory, IMediaServerChooser mediaServerChooser, MediaPathResolver mediaPathResolver, DownloadHash downloadHash)
        {
            _dateTime = dateTime;
            _logger = logger;
            _fileDownloaderFactory = fileDownloaderFactory;
            _mediaServerChooser = mediaServerChooser;
            _mediaPathResolver = mediaPathResolver;
            _downloadHash = downloadHash;
        }

        public event EventHandler<FileDownloadedEventArgs> FileDownloaded;
        public event EventHandler<DownloadErrorEventArgs> DownloadError;
        public event EventHandler<DownloadedSkippedEventArgs> DownloadSkipped;
        public bool IsRunning { get; private set; }

        public bool HasActiveDownloads
        {
            // True when any entry is neither errored nor done; with no entries it is false.
            get { return !_webClients.All(download => download.Value.Error != null || download.Value.IsDone); }
        }

        public void Clear()
        {
            // Drops pending files only; downloads already running carry on.
            _filesToDownload.Clear();
        }

        public void Reset()
        {
            // Forgets active downloads without disposing them. Stop disposes them but keeps the
            // entries until this runs.
            _webClients.Clear();
        }

        public void EnqueueFront(string url, string destination, string mediaSetName, int size, int remainingdownloads = MaxDownloadAttempts - 1)
        {
            // Files added here go before all pending files, which is how retries jump the queue.
            var file = new QueuedFile { Server = string.Empty, Url = url, Dest = destination, MediaSetName = mediaSetName, Size = size, RemainingAttempts = remainingdownloads};
            _filesToDownload.EnqueueFront(file);
        }

        public void EnqueueEnd(string url, string destination, string mediaSetName, int size, int remainingdownloads = MaxDownloadAttempts - 1)
        {
            var file = new QueuedFile { Server = string.Empty, Url = url, Dest = destination, MediaSetName = mediaSetName, Size = size, RemainingAttempts = remainingdownloads};
            _filesToDownload.Enqueue(file);
        }

        public void Start()
        {
            IsRunning = true;
            // Marks the queue as running and starts up to SimultaneousDownloads files at once.
            FillDownloadQueue();
        }

        public void Stop()
        {
            // Entries stay in _webClients after disposal, so Count and HasActiveDownloads still
            // include them until Reset.
            foreach(var client in _webClients)
            {
                client.Value.Dispose();
            }
            IsRunning = false;
        }

        private void FillDownloadQueue()
        {
            // Dequeues until five downloads are active or nothing is pending. Skipped files take
            // no slot, so one call can skip several files.
            while(_webClients.Count < SimultaneousDownloads && _filesToDownload.Count > 0)
            {
                var download = _filesToDownload.Dequeue();

                if (!_downloadHash.ShouldWriteToDisk(download.Dest))
                {
                    //there's already a file there, lets send the skipped event
                    if (DownloadSkipped != null)
                    {
                        DownloadSkipped(this, new DownloadedSkippedEventArgs(download.Dest, download.Url, download.MediaSetName));
                    }
                }
                else
                {
                    var webClient = _fileDownloaderFactory.Create();
                    // The slot is taken before the server is known, so the concurrency limit holds
                    // while the chooser is still resolving.
                    _webClients.Add(download, webClient);

                    // The callback picks the server and starts the transfer. Until it runs, the
                    // downloader sits in _webClients with no transfer begun.
                    _mediaServerChooser.GetBestMediaServer(_mediaPathResolver.BuildMd5Path(download.Url),
                                                           uri =>
                                                               {
                                                                   if(uri == null)
                                                                   {
                                                                       uri = new Uri(FallbackMediaServer);
                                                                   }

                                                                   download.Server = uri.ToString();
                                                                   // When the best server changes, every active and
                                                                   // pending file gets a fresh MaxDownloadAttempts - 1,
                                                                   // because earlier failures were against another
                                                                   // server.
                                                                   if(!download.Server.Equals(_bestServer))
                                                                   {
                                                                       _webClients.Keys.ToList().ForEach(f => f.RemainingAttempts = MaxDownloadAttempts - 1);
                                                                       _filesToDownload.ToList().ForEach(f => f.RemainingAttempts = MaxDownloadAttempts - 1);
                                                                   }
                                                                   _bestServer = download.Server;
                                                                   var uriString = _mediaPathResolver.BuildUri(download.Server, download.Url);
                                                                   var uriForImagine = new Uri(uriString);

                                                                   _logger.DebugFormat("Downloading {0}.", uriForImagine);
                                                                   LastQueued = uriForImagine.ToString();

                                                                   webClient.BeginFileDownload(uriForImagine, download.Dest);
                                                               });
                    // Set at dequeue time, so the stall timing covers the wait for the chooser as
                    // well as the transfer.
                    download.LastProgressChange = _dateTime.Now;
                }
            }
        }

        public int Count
        {
            get
            {
                // Pending plus active, including downloads that are done but not yet collected.
                return _filesToDownload.Count + _webClients.Count;
            }
        }

        /// <summary>
        /// Polled to advance the queue. It returns true only when nothing is active and either
        /// nothing is pending or the queue is stopped. So a stopped queue with files pending and no
        /// active downloads also returns true.
        /// </summary>
        public bool RefreshQueueAndCheckForCompletion()
        {
            // Iterates a copy because the loop removes entries.
            foreach (var download in new Dictionary<QueuedFile, IFileDownloader>(_webClients))
            {
                var queuedFile = download.Key;
                var downloader = download.Value;
                var error = downloader.Error;
                if (error != null)
                {
                    _webClients.Remove(queuedFile);
                    _downloadHash.Remove(queuedFile.Dest);

                    var url = _mediaPathResolver.BuildUri(queuedFile.Server, queuedFile.Url);
                    // The attempt number is MaxDownloadAttempts - RemainingAttempts, so a first
                    // try with 2 remaining logs as attempt 1.
                    _logger.WarnFormat("Failed to download '{0}' on attempt {2} - error: '{1}'", url, error, MaxDownloadAttempts - queuedFile.RemainingAttempts);

                    HandleFailedDownload(queuedFile, error.ToString());
                }
                else if (downloader.IsDone)
                {
                    // The event is raised before the entry is removed, so handlers still see this
                    // download in Count.
                    if(FileDownloaded != null)
                    {
                        FileDownloaded(this, new FileDownloadedEventArgs(queuedFile.Dest, queuedFile.Url, queuedFile.Size, downloader.BytesDownloaded, queuedFile.RemainingAttempts, queuedFile.MediaSetName));
                    }
                    _webClients.Remove(queuedFile);
                }
                else
                {
                    var currentdBytesDownloaded = downloader.BytesDownloaded;
                    // Any change in bytes restarts the stall clock. More than one minute with no
                    // change counts as a failed attempt.
                    if(queuedFile.LastBytesDownloaded != currentdBytesDownloaded)
                    {
                        queuedFile.LastBytesDownloaded = currentdBytesDownloaded;
                        queuedFile.LastProgressChange = _dateTime.Now;
                    }
                    else if((_dateTime.Now - queuedFile.LastProgressChange).TotalMinutes > 1.0)
                    {
                        // A stalled downloader is disposed here before the file is retried or
                        // reported; errored ones are only removed.
                        downloader.Dispose();
                        _webClients.Remove(queuedFile);
                        _downloadHash.Remove(queuedFile.Dest);

                        _logger.WarnFormat("Download stalled for '{0}' on attempt {1}", queuedFile.Url, MaxDownloadAttempts - queuedFile.RemainingAttempts);
                        HandleFailedDownload(queuedFile, "Download stalled");
                    }
                }
            }

            // Refills only while running; after Stop, pending files stay queued.
            if (_filesToDownload.Count > 0 && IsRunning)
            {
                FillDownloadQueue();
                return false;
            }

            if (_webClients.Any())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Chooses between retry, server switch and giving up. The post-decrement tests the old
        /// count: with 2 left, failures requeue with 1, then 0, and the third failure sees 0 and
        /// falls through. A file whose server is no longer the best one is requeued whatever its
        /// count.
        /// </summary>
        private void HandleFailedDownload(QueuedFile file, string message)
        {
            if (file.RemainingAttempts-- > 0 || !file.Server.Equals(_bestServer))
            {
                // The requeued copy has an empty Server, so its next start asks the chooser again.
                EnqueueFront(file.Url, file.Dest, file.MediaSetName, file.Size, file.RemainingAttempts);
            }
            else if (file.Server.Equals(FallbackMediaServer) || file.IsArchive)
            {
                // Attempts are exhausted on the fallback server, or the file is an archive, so the
                // queue stops retrying and reports through DownloadError.
                file.RemainingAttempts = 0;
                if(DownloadError != null)
                {
                    DownloadError(this, new DownloadErrorEventArgs(file.Url, file.MediaSetName, message));
                }
            }
            else
            {
                // Otherwise the best server is cleared so the chooser picks another, and the file
                // goes back to the front with a fresh set of attempts.
                file.RemainingAttempts = MaxDownloadAttempts - 1;
                _logger.Debug("Too many failed attempts, trying new media server.");

                _mediaServerChooser.ClearBestMediaServer();
                EnqueueFront(file.Url, file.Dest, file.MediaSetName, file.Size, file.RemainingAttempts);
            }
        }

        public double AverageDownloadRate { get; private set; }

        public bool HasDownloadWithDestinationPath(string destinationPath)
        {
            // Exact match against both pending and active destinations.
            var hasFileWithDestination = _filesToDownload.Any(file => file.Dest == destinationPath);
            var hasClientWithPath = _webClients.Any(client => client.Key.Dest == destinationPath);

            return hasFileWithDestination || hasClientWithPath;
        }

        public bool HasDownloadWithDestinationDirectory(string destinationDirectory)
        {
            // Plain prefix match, so a directory "media/a" also matches "media/ab/x".
            var hasFileWithDestinationDirectory = _filesToDownload.Any(file => file.Dest.StartsWith(destinationDirectory));
            var hasClientWithDestinationDirectory = _webClients.Any(client => client.Key.Dest.StartsWith(destinationDirectory));

            return hasFileWithDestinationDirectory || hasClientWithDestinationDirectory;
        }
     }
}
