/*
 * Queues log entries in memory and uploads them to the engine through the log transmitter, backing
 * off after failed uploads. Each logging call checks the level threshold, builds a LogEntry and
 * appends it to a static queue shared by all instances. Update sends a snapshot of that queue
 * while the network is reachable and removes the sent entries on success. The failure time and
 * retry step live in preferences, so backoff survives restarts until quit resets it. Outside the
 * web player, entries still queued at disposal go to an XML file that the next instance reads
 * back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Agatha.Common;
using Assets.Source.Framework.ServerCommunication;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;
using System.Xml.Serialization;
using Imagine.Interface.WireEntities;
using Imagine.Services.RequestsAndResponses;
using Uniject;

namespace Imagine.Framework
{
    public class UploadLogger : ComponentBase, ILogger
    {
        private const string LogName = "Unity";
        private const string LogFileName = "Log.xml";
        private const int DefaultMaxCacheEntries = 500;
        private const int DefaultNumEntriesToHoldBeforeSending = 0;
        private const string DefaultAppName = "IL.Unity";
        private const int RandomSeedMs = 5000;
        private const int MinWaitBeforeSendMs = 0;
        /// <summary>
        /// Retry steps up to this value use RetryBackoff; beyond it the wait is fixed at
        /// RetryBackoffEndTimeMs, 600000 ms, which is ten minutes.
        /// </summary>
        public const int RetryBackoffSteps = 13;
        public const int RetryBackoffEndTimeMs = 600000;

        /// <summary>
        /// True when the queue holds entries not yet written out; cleared only when a save or
        /// upload removed the whole queue.
        /// </summary>
        protected static bool UploadQueueNeedsSaving;

        /// <summary>
        /// Static, so every instance shares one queue; adding, snapshotting and removing lock the
        /// list itself, because entries are added by logging calls and removed by upload
        /// continuations and saves.
        /// </summary>
        protected static List<LogEntry> UploadQueue = new List<LogEntry>();

        /// <summary>
        /// Entries whose level compares greater than this threshold are dropped unless forced; it
        /// starts at Warn and becomes Debug when the DebugLogging preference is true.
        /// </summary>
        protected LogLevel _logLevelThreshold = LogLevel.Warn;
        protected string _appname = string.Empty;

        private readonly int _numEntriesToHoldBeforeSending;
        private readonly int _maxCacheEntries;
        private readonly double _waitBeforeSendPeriodMs; // period to wait before sending log messages in MS
        private readonly ILogger _logger;
        private readonly IPreferences _preferences;
        private readonly IApplication _application;
        private readonly IFile _file;
        private readonly IAuthenticationInfo _authenticationInfo;
        private readonly ILogTransmitter _logTransmitter;
        /// <summary>
        /// Fixed at construction: true only if an engine address or cloud site code was already
        /// stored. Without it this instance never uploads, though entries still queue.
        /// </summary>
        private readonly bool _readyToLog;


        public UploadLogger(GameObjectBase gameObject, IRandomFactory rand, IPreferences preferences, ILogTransmitter logTransmitter, IApplication application, ILogger logger, IFile file, IAuthenticationInfo authenticationInfo)
            : base(gameObject)
        {
            // The random part of this value is the base wait handed to RetryBackoff, so instances
            // spread their retries apart.
            _waitBeforeSendPeriodMs = MinWaitBeforeSendMs + rand.Next(RandomSeedMs);
            _numEntriesToHoldBeforeSending = DefaultNumEntriesToHoldBeforeSending;
            _maxCacheEntries = DefaultMaxCacheEntries;
            _appname = DefaultAppName;
            _application = application;
            _preferences = preferences;
            _logger = logger;
            _file = file;
            _authenticationInfo = authenticationInfo;
            _logTransmitter = logTransmitter;

            if (_application.IsWebPlayer)
            {
                string url = _application.AbsoluteUrl;
                _logger.DebugFormat("UploadLogger: SrcValue: {0}, AbsoluteUrl: '{1}'", _application.SrcValue, url);

                // if we are running a debug version, change log leve threshold to Debug immediately, otherwise 
                // it will take - at least - a couple of seconds to get the preferencse and to change the LogLevelThreshold
                if (_preferences.GetBoolean("DebugLogging"))
                {
                    _logLevelThreshold = LogLevel.Debug;
                    _logger.Debug("UploadLogger: Setting log level threshold to debug.");        
                }
            }

            if (!string.IsNullOrEmpty(_preferences.GetString("EngineAddress"))
                || !string.IsNullOrEmpty(_preferences.GetString("CloudSiteCode")))
                _readyToLog = true;

            // Checked again outside the web player branch, with HasKey first, so any platform gets
            // the Debug threshold when the preference is set.
            if (_preferences.HasKey("DebugLogging") && _preferences.GetBoolean("DebugLogging"))
                _logLevelThreshold = LogLevel.Debug;

            // Loading runs last so the threshold chosen above filters the entries read from the
            // file.
            LoadFromPersistentStorage();
        }


        public static void ClearUploadQueue()
        {
            UploadQueue.Clear();
        }

        public static int UploadQueueCount
        {
            get { return UploadQueue.Count; }
        }

        public int MaxCacheEntries
        {
            get { return _maxCacheEntries; }
        }

        public string AppName
        {
            get { return _appname; }
        }

        private bool IsDisposed { get; set; }


        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            try
            {
                // Saves only on the first disposing call; IsDisposed is set in finally, so a later
                // call never saves again even if this one threw.
                if (!IsDisposed && isDisposing)
                {
                    SaveToPersistentStorage();
                }
            }
            finally
            {
                IsDisposed = true;
            }
        }


        protected override void Update()
        {
            base.Update();

            // No upload is tried while offline, so a missing network does not advance the backoff.
            if (_application.InternetReachability == NetworkReachability.NotReachable) return;
            Upload();
        }

        private void Upload()
        {
            // With DefaultNumEntriesToHoldBeforeSending at 0, any non-empty queue qualifies once
            // the logger is ready and the transmitter reports ready to send.
            if (!_readyToLog || !UploadQueue.Any() || UploadQueue.Count <= _numEntriesToHoldBeforeSending ||
                !_logTransmitter.ReadyToSend)
                return;

            int retryWaitPeriodStep = 0;
            var lastFailureString = _preferences.GetString("LogUploadRetryWaitStart");
            DateTime lastFailureTime;
            // An empty or unparseable failure time means no backoff is active, and the upload
            // proceeds at once with step 0. The time is saved with the invariant culture and
            // parsed back the same way.
            if (!string.IsNullOrEmpty(lastFailureString) && DateTime.TryParse(lastFailureString, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastFailureTime))
            {
                // we are in a retry-backoff scenario - only upload if the retry time has passed
                retryWaitPeriodStep = _preferences.GetInt("LogUploadRetryStep");
                var retryWaitPeriod = TimeSpan.Zero;
                // At step 14 the wait is the fixed 600000 ms; at steps 0 to 13 RetryBackoff
                // derives it from the random base wait, the 13 steps, the 600000 ms end and the
                // current step.
                if (retryWaitPeriodStep > UploadLogger.RetryBackoffSteps)
                {
                    retryWaitPeriod = new TimeSpan(0, 0, 0, 0, UploadLogger.RetryBackoffEndTimeMs);
                }
                else
                {
                    var retryBackoff = new RetryBackoff(
                        _waitBeforeSendPeriodMs,
                        UploadLogger.RetryBackoffSteps,
                        UploadLogger.RetryBackoffEndTimeMs,
                        retryWaitPeriodStep);
                    retryWaitPeriod = new TimeSpan(0, 0, 0, 0, (int) retryBackoff.Next);
                }

                // Local time is used here and when the failure time is saved, so both sides of the
                // comparison use the same clock.
                var timeSinceLastAttempt = DateTime.Now.Subtract(lastFailureTime);

                if (timeSinceLastAttempt < retryWaitPeriod)
                    return;
                else
                {
                    _logger.DebugFormat("UploadLogger: Waited {0}m, {1}s, {2}ms to retry upload.", retryWaitPeriod.Minutes,
                        retryWaitPeriod.Seconds, retryWaitPeriod.Milliseconds);

                    // The step grows by one per retry and stops at RetryBackoffSteps + 1, which
                    // keeps later waits at the fixed end time; the new step is only saved if this
                    // attempt fails.
                    if (retryWaitPeriodStep <= UploadLogger.RetryBackoffSteps)
                        retryWaitPeriodStep++;
                }
            }

            _logger.DebugFormat("UploadLogger: Upload: Starting log upload at {0}", DateTime.Now);

            LogEntry[] entries;
            lock (UploadQueue)
            {
                // A snapshot is sent, so entries logged during the transmission stay queued for
                // the next upload.
                entries = UploadQueue.ToArray();
            }
            try
            {
                _logTransmitter.TransmitLogEntries(entries).ContinueWith(task =>
                {
                    if (!task.IsFaulted)
                    {
                        // clear the pipe
                        lock (UploadQueue)
                        {
                            // Removing entries.Length items from the front drops exactly the sent
                            // snapshot, since new entries are only appended. The saving flag is
                            // cleared only when nothing arrived in the meantime.
                            if (UploadQueue.Count() == entries.Length)
                            {
                                UploadQueueNeedsSaving = false;
                            }
                            UploadQueue.RemoveRange(0, entries.Length);
                        }
                        _logger.DebugFormat("UploadLogger: Finished log upload successfully at {0}", DateTime.Now);

                        // reset the retry-backoff period
                        SaveRetryWaitPeriodInfo(string.Empty, 0);
                    }
                    else
                    {
                        _logger.ErrorFormat("UploadLogger: UploadEntries: ProcessRequest failed: Error: {0}, stack trace: {1}",
                            task.Exception.Message, task.Exception.StackTrace);
                        // The failure time and the already advanced step are saved, so the next
                        // Update waits for the longer period.
                        SaveRetryWaitPeriodInfo(DateTime.Now.ToString(CultureInfo.InvariantCulture), retryWaitPeriodStep);
                    }
                }, TaskContinuationOptions.ExecuteSynchronously);
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("UploadLogger: UploadEntries: Unhandled exception: Error: {0}, stack trace: {1}",
                    ex.Message, ex.StackTrace);
                // A synchronous throw from TransmitLogEntries is handled the same way as a faulted
                // task.
                SaveRetryWaitPeriodInfo(DateTime.Now.ToString(CultureInfo.InvariantCulture), retryWaitPeriodStep);
            }
        }

        private void SaveRetryWaitPeriodInfo(string waitStartTime, int retryWaitPeriodStep)
        {
            _preferences.SetString("LogUploadRetryWaitStart", waitStartTime);
            _preferences.SetInt("LogUploadRetryStep", retryWaitPeriodStep);
        }

        public override void OnApplicationQuit()
        {
            _logger.Debug("UploadLogger: OnApplicationQuit: Resetting retry-backoff period.");
            SaveRetryWaitPeriodInfo(string.Empty, 0); // reset any retry-backoff
            base.OnApplicationQuit();
        }


        protected void SaveToPersistentStorage()
        {
            // iPad client & Android client 
            if (_application.IsWebPlayer)
                return;

            // Nothing is written when the queue is empty or when every queued entry was already
            // saved or uploaded.
            LogEntry[] entries;
            lock (UploadQueue)
            {
                entries = UploadQueue.ToArray();            }
            if (entries.Any() && UploadQueueNeedsSaving)
            {
                try
                {
                    var file = Path.Combine(_application.PersistentDataPath, LogFileName);
                    // The whole snapshot is serialized as a LogEntry array, the same type
                    // LoadFromPersistentStorage deserializes.
                    using (var stream = _file.OpenWrite(file))
                    {
                        var serializer = new XmlSerializer(typeof(LogEntry[]));
                        serializer.Serialize(stream, entries);
                    }

                    // clear the pipe
                    lock (UploadQueue)
                    {
                        if (UploadQueue.Count() == entries.Length)
                        {
                            UploadQueueNeedsSaving = false;
                        }
                        // Saved entries leave the memory queue, as after an upload; they return
                        // only when the next instance loads the file.
                        UploadQueue.RemoveRange(0, entries.Length);
                    }
                    _logger.DebugFormat("UploadLogger: Saved {0} entries to persistent storage {1} at {2}.", entries.Length,
                        file, DateTime.Now);
                }
                catch (Exception ex)
                {
                    _logger.ErrorFormat("UploadLogger: Unable to save logs to local storage. Exception: {0}, stack : {1}",
                        ex.Message, ex.StackTrace);
                }
            }
        }

        protected void LoadFromPersistentStorage()
        {
            // iPad client & Android client 
            if (_application.IsWebPlayer)
                return;

            try
            {
                var file = Path.Combine(_application.PersistentDataPath, LogFileName);
                if (_file.Exists(file))
                {
                    LogEntry[] entries;
                    using (var stream = _file.OpenRead(file))
                    {
                        var serializer = new XmlSerializer(typeof(LogEntry[]));
                        entries = (LogEntry[])serializer.Deserialize(stream);
                    }
                    // The file is deleted as soon as it is read, so the same entries are not
                    // loaded twice.
                    _file.Delete(file);
                    lock (UploadQueue)
                    {
                        // Take only, it's possible that this will be more what we can actually handle in memory
                        var entriesTaken = entries.Where(e => (int)e.Severity <= (int)_logLevelThreshold).Take(_maxCacheEntries - UploadQueue.Count).ToList();
                        UploadQueue.AddRange(entriesTaken);
                        _logger.DebugFormat("UploadLogger: Loaded {0} entries from persistent storage {1}.", entriesTaken.Count,
                            file);

                        // if we read from the file, we can set the flag to overwrite - otherwise the file would be saved twice
                        // this is not bad but annoying.
                        UploadQueueNeedsSaving = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unless the message contains 'value cannot be null', the file is deleted so that
                // an unreadable file is not tried again on every start.
                if (!ex.Message.ToLower().Contains("value cannot be null"))
                {
                    var file = Path.Combine(_application.PersistentDataPath, LogFileName);
                    _logger.DebugFormat("UploadLogger: Deleting old log file {0} from persistent storage.", file);
                    _file.Delete(file);
                }
                _logger.ErrorFormat("UploadLogger: Unable to read logs from local storage. Exception: {0}, stack : {1}",
                    ex.Message, ex.StackTrace);
            }
        }


        internal virtual void AddEntry(LogEntry entry)
        {
            lock (UploadQueue)
            {
                // if the cache is full, then drop these messages
                if (UploadQueue.Count >= _maxCacheEntries)
                    return;
                
                UploadQueue.Add(entry);
                // Each accepted entry marks the queue as needing to be saved.
                UploadQueueNeedsSaving = true;  
            }
        }


        internal void AddEntry(string message, LogLevel level, bool force = false)
        {
            // A forced call bypasses the threshold; otherwise, with the default Warn threshold,
            // any level comparing above Warn returns here.
            if (!force && _logLevelThreshold < level)
                return;

            // Any level not listed, Info included, becomes Severity.Info.
            Severity logSeverity;
            if (level == LogLevel.Debug)
            {
                logSeverity = Severity.Debug;
            }
            else if (level == LogLevel.Warn)
            {
                logSeverity = Severity.Warning;
            }
            else if (level == LogLevel.Error)
            {
                logSeverity = Severity.Error;
            }
            else if (level == LogLevel.Fatal)
            {
                logSeverity = Severity.Fatal;
            }
            else
            {
                logSeverity = Severity.Info;
            }

            AddEntry(new LogEntry
            {
                Message = message,
                ThreadId = Thread.CurrentThread.ManagedThreadId,
                TimeStamp = DateTime.UtcNow,
                Username = GetUser(),
                Severity = logSeverity,
                Platform = GetPlatform(),
                Version = _preferences.GetString("AppVersion"),
            });
        }

        private string GetUser()
        {
            // a non-null, non-whitespace value is needed in the LogEntry, while in the
            // login screen, the value is "", so we insert a fixed value
            return !string.IsNullOrEmpty(_authenticationInfo.LoggedInUser) ? _authenticationInfo.LoggedInUser : "NotLoggedIn";
        }

        /// <summary>
        /// The first matching check wins, so the order decides the platform when more than one flag
        /// is true; when none is true the result is Platform.Unknown.
        /// </summary>
        private Platform? GetPlatform()
        {
            if (_application.IsIPad)
                return Platform.iPad;
            if (_application.IsWebPlayer)
                return Platform.WebPlayer;
            if (_application.IsChromeBook)
                return Platform.Chromebook;
            if (_application.IsAndroid)
                return Platform.Android;
            if (_application.IsStandaloneWindows)
                return Platform.DesktopWindows;
            if (_application.IsEditor)
                return Platform.Editor;
            if (_application.IsWebGL)
                return Platform.WebGL;
            if (_application.IsMetro)
                return Platform.Windows10;
            if (_application.IsStandaloneOSX)
                return Platform.DesktopOSX;

            return Platform.Unknown;
        }

        public void Exception(Exception e)
        {
            // Exceptions use the Error level threshold and are stored with Severity.Error and the
            // exception's full text in place of a message.
            if (_logLevelThreshold < LogLevel.Error)
                return;

            AddEntry(new LogEntry
            {
                Platform = GetPlatform(),
                Exception = e.ToString(),
                Severity = Severity.Error,
                ThreadId = Thread.CurrentThread.ManagedThreadId,
                TimeStamp = DateTime.Now,
                Username = GetUser(),
                Version = _preferences.GetString("AppVersion"),
            });
        }

        public void Error(string message)
        {
            AddEntry(message, LogLevel.Error);
        }

        public void ErrorFormat(string message, params object[] args)
        {
            Error(string.Format(message, args));
        }

        public void Warning(string message)
        {
            AddEntry(message, LogLevel.Warn);
        }

        public void WarnFormat(string message, params object[] args)
        {
            Warning(string.Format(message, args));
        }

        public void Info(string message)
        {
            AddEntry(message, LogLevel.Info);
        }

        public void InfoFormat(string message, params object[] args)
        {
            Info(string.Format(message, args));
        }

        public void Debug(string message)
        {
            AddEntry(message, LogLevel.Debug);
        }

        public void DebugFormat(string message, params object[] args)
        {
            Debug(string.Format(message, args));
        }

        /// <summary>
        /// This is used for localization debugging. This method forces the information to be sent to the engine,
        /// even though it's disabled in normal builds.
        /// </summary>
        public void ForceLogToEngine(LogLevel logLevel, string message)
        {
            // Each level is first logged through its normal method, which honours the threshold;
            // All becomes Debug, and Fatal is logged as Error.
            switch (logLevel)
            {
                case LogLevel.Error:
                case LogLevel.Fatal:
                    Error(message);
                    break;

                case LogLevel.Warn:
                    Warning(message);
                    break;

                case LogLevel.Info:
                    Info(message);
                    break;

                case LogLevel.Debug:
                case LogLevel.All:
                    logLevel = LogLevel.Debug;
                    Debug(message);
                    break;
            }

            // When the threshold filtered that normal call, the entry is added again with force
            // set. For Error, Warn, Info, Debug and All the message is therefore added once,
            // whatever the threshold.
            if(_logLevelThreshold < logLevel)
                AddEntry(message, logLevel, true);
        }
    }
}
