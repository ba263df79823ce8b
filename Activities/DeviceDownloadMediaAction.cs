/*
 * Decides at startup whether the media on the device must be downloaded, and records the app
 * version as the media version once caching succeeds. Start compares the stored media version,
 * under a key chosen by product language, with the "AppVersion" preference. A match, or "*", marks
 * the media up to date, but only when the IMLs directory already exists. When the media is stale,
 * or when NewLanguage is set, Start disables user input, prevents sleep and hands off to the base
 * download. CacheMediaAndGetStatus returns early when nothing is needed; otherwise it delegates to
 * the base and, on success, saves the version and restores input and sleep.
 */
using System.Text;

namespace Imagine.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using QuaviTix;
    using Imagine.Activities;
    using Imagine.Activities.Media;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Primitives;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Static;

    using ThreadState = System.Threading.ThreadState;

    public class DeviceDownloadMediaAction : DownloadMediaAction
    {
        private readonly IDirectory _directory;
        private readonly MediaPathResolver _mediaPathResolver;
        private readonly ILogger _logger;
        private readonly IPreferences _preferences;
        /// <summary>
        /// Set only by Start; stays false until Start finds a matching or "*" version.
        /// </summary>
        private bool _isUpToDate;
        private string _appVersion;
        private readonly string _mediaVersionKey;

        public DeviceDownloadMediaAction(
            IDownloadMediaView downloadMediaView,
            IMediaLocator mediaLocator,
            IFile file,
            IDirectory directory,
            MediaPathResolver mediaPathResolver,
            DownloadQueue downloadQueue,
            ILogger logger,
            IPreferences preferences,
            IDeviceUtilities deviceUtilities,
            ICacheListProvider cacheListProvider,
            IMediaUnarchiver mediaUnarchiver,
            DownloadHash downloadHash,
            IProductFeatureInfo productFeatureInfo
            )
            : base(downloadMediaView, mediaLocator, file, mediaPathResolver, downloadQueue, logger, deviceUtilities, cacheListProvider, directory, mediaUnarchiver, downloadHash)
        {
            _directory = directory;
            _mediaPathResolver = mediaPathResolver;
            _logger = logger;
            _preferences = preferences;
            // English uses "MediaVersion" and every other product uses "MediaVersionSpanish", so
            // each language keeps its own stored version.
            _mediaVersionKey = productFeatureInfo.ProductFeature == Imagine.Interface.Enum.Product.English ? "MediaVersion" : "MediaVersionSpanish";
        }

        public override void Start()
        {
            _appVersion = _preferences.GetString("AppVersion");
            _logger.DebugFormat("App Version is {0}", _appVersion);
            _logger.Debug("Checking for previous version in preferences 'MediaVersion'");
            string mediaVersion = _preferences.GetString(_mediaVersionKey);
            // The stored version only counts when the IMLs directory exists; without it the media
            // is treated as missing whatever the preference says.
            if (!string.IsNullOrEmpty(mediaVersion) && ProcessedSomeImls)
            {
                // "*" turns off the comparison and marks the media current.
                if (mediaVersion == "*")
                {
                    _logger.Info("Skipping media check due to * in version file.");
                    _isUpToDate = true;
                }
                else if (mediaVersion.Trim() == _appVersion.Trim())
                {
                    _logger.InfoFormat("Media is up to date (version {0})", mediaVersion);
                    _isUpToDate = true;
                }
                else
                {
                    _logger.InfoFormat("Media version '{0}' does not match app version '{1}'.", mediaVersion,
                                       _appVersion);
                }
            }
            else
            {
                _logger.Info("No previous media version found");
            }

            // NewLanguage forces the download even when the media is current. The input and sleep
            // changes made here are undone in CacheMediaAndGetStatus on success, and sleep is
            // re-enabled in OnDownloadError for non-archive errors.
            if (!IsUpToDateAndMediaHasBeenProcessed || NewLanguage)
            {
                Imagine.Interface.Static.UserInput.Disable();
                DeviceUtilities.PreventSleep();
                base.Start();
            }
        }

        public bool IsUpToDateAndMediaHasBeenProcessed
        {
            get { return _isUpToDate && ProcessedSomeImls; }
        }

        private bool ProcessedSomeImls
        {
            // Checks the disk on every read rather than caching the answer.
            get { return _directory.Exists(_mediaPathResolver.GetImlsPath());  }
        }

        protected override void OnDownloadError(object sender, DownloadErrorEventArgs e) 
        {
            // Only non-archive errors re-enable sleep at this level; archive errors leave sleep
            // prevented here.
            if (!e.IsArchive)
            {
                DeviceUtilities.EnableSleep();
            }
            base.OnDownloadError(sender, e);
        }

        public override bool CacheMediaAndGetStatus(HashSet<Language> cachableLanguages, HashSet<Language> newLanguages)
        {
            // Returns true without calling the base or touching preferences. A non-null
            // newLanguages set, even an empty one, still goes through the base.
            if (IsUpToDateAndMediaHasBeenProcessed && newLanguages == null)
            {
                return true;
            }
            // When the base returns false, false is passed on and user input and sleep stay as
            // Start left them.
            if (base.CacheMediaAndGetStatus(cachableLanguages, newLanguages))
            {
                if (string.IsNullOrEmpty(_appVersion))
                {
                    _logger.InfoFormat("Not writing out new media version because appVersion is empty");
                }
                else if (SomeFilesFailed)
                {
                    _logger.InfoFormat("Not writing out new media version because of download failures");
                }
                else
                {
                    _logger.InfoFormat("Saving media version '{0}' to preference 'MediaVersion'", _appVersion);
                    // Once saved, the next Start sees a matching version and skips the download,
                    // as long as the IMLs directory exists.
                    _preferences.SetString(_mediaVersionKey, _appVersion);
                }
                Imagine.Interface.Static.UserInput.Enable();
                DeviceUtilities.EnableSleep();
                return true;
            }
            return false;
        }
    }
}
