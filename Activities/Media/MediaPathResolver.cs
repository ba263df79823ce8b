/*
 * Maps MD5-named media files to local file URIs, remote server URIs, embedded resource paths and
 * streaming-asset URIs. GetUri looks for the file under the local media prefix and otherwise
 * builds a URI under the remote prefix. Both prefixes are resolved lazily and cached. The local
 * prefix is a platform-dependent base directory plus "Media". The remote prefix is the session's
 * best media server or, if that is missing, a fixed default. Media URIs are sharded into a
 * subfolder named after the first two characters of the file name, and backslashes are normalized
 * to forward slashes before parsing.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using QuaviTix;
using Imagine.Activities;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Uniject;

namespace Imagine.Activities.Media
{
    public class MediaPathResolver : IMediaPathResolver
    {
        /// <summary>
        /// The local media address uses this port, and MediaServerLocator uses it to build a media
        /// server address from the engine address.
        /// </summary>
        public const int MediaServerPort = 8080;

        // http://127.0.0.1 is more reliable than http://localhost
        private const string LocalMediaServerPattern = "http://127.0.0.1:{0}/media/";

        /// <summary>
        /// Resolves to the loopback address on port 8080 with a /media/ path; it is computed once
        /// when the type is initialized.
        /// </summary>
        public static Uri LocalMediaServer = new Uri(string.Format(LocalMediaServerPattern, MediaServerPort));

        /// <summary>
        /// Fallback when the session has no best media server; MediaServerChooser also falls back
        /// to it when no server answers.
        /// </summary>
        public const string DefaultRemoteMediaPrefix = "http://umedia.northwind.example/media/";

        private readonly IPaths _paths;
        private readonly IFile _file;
        private readonly ISessionData _sessionData;
        private readonly IApplication _application;
        private readonly IResourceLoader _resourceLoader;
        /// <summary>
        /// Text of the AppConfiguration resource, cached after the first load; a missing resource
        /// is stored as empty so the load is attempted only once.
        /// </summary>
        private string _appConfiguration;
        /// <summary>
        /// Empty or null means not yet resolved; filled on first access by LocalMediaPrefix.
        /// </summary>
        private string _localMediaPrefix;
        /// <summary>
        /// Empty or null means not yet resolved; filled on first access by RemoteMediaPrefix.
        /// </summary>
        private string _remoteMediaPrefix;

        public MediaPathResolver(IPaths paths, IFile file, ISessionData sessionData, IApplication application, IResourceLoader resourceLoader)
        {
            _paths = paths;
            _file = file;
            _sessionData = sessionData;
            _application = application;
            _resourceLoader = resourceLoader;
        }

        public string GetUri(string md5FileNameWithExtension)
        {
            // The local copy wins whenever it exists on disk; in OnlyCacheAndDelete mode
            // FileExistsLocally is always false, so the remote URI is returned.
            return FileExistsLocally(md5FileNameWithExtension) ? GetLocalUri(md5FileNameWithExtension) : GetRemoteUri(md5FileNameWithExtension);
        }

        public string GetLocalPath(string md5FileNameWithExtension)
        {
            // Without a local base directory there is nothing to convert, and returning empty
            // avoids the Uri constructor throwing on an empty string.
            if (string.IsNullOrEmpty(LocalMediaPrefix))
            {
                return string.Empty;
            }

            // Round-tripping through BuildUri and LocalPath turns the prefix plus the sharded name
            // into an OS path, e.g. prefix /data/Media and ab12.png give /data/Media/ab/ab12.png.
            var uri = new Uri(BuildUri(LocalMediaPrefix, md5FileNameWithExtension));
            return uri.LocalPath;
        }

        public bool IsLocalPath(string path)
        {
            // This is only a substring test for the file scheme, so a plain OS path without a
            // scheme is not recognized as local.
            return path.Contains("file://");
        }

        public string LocalMediaDirectory
        {
            get
            {
                if (string.IsNullOrEmpty(LocalMediaPrefix))
                {
                    return string.Empty;
                }

                // A rooted path parses as a file URI, and LocalPath gives it back as an OS path.
                return new Uri(LocalMediaPrefix).LocalPath;
            }
        }

        public string GetLocalUri(string md5FileNameWithExtension)
        {
            return BuildUri(LocalMediaPrefix, md5FileNameWithExtension);
        }

        public string GetRemoteUri(string md5FileNameWithExtension)
        {
            return BuildUri(RemoteMediaPrefix, md5FileNameWithExtension);
        }

        public virtual bool FileExistsLocally(string md5FileNameWithExtension)
        {
            var useCaching = true;

            // In this caching mode local copies are never reported as present, which forces
            // callers onto the remote URI.
            if (useCaching && _application.CachingMode == CachingMode.OnlyCacheAndDelete)
            {
                return false;
            }

            var path = GetLocalPath(md5FileNameWithExtension);
            return _file.Exists(path);
        }

        public string BuildMd5Path(string md5FileNameWithExtension)
        {
            // Names shorter than two characters cannot be sharded and pass through unchanged; null
            // stays null.
            if (string.IsNullOrEmpty(md5FileNameWithExtension) || md5FileNameWithExtension.Length < 2)
            {
                return md5FileNameWithExtension;
            }

            // Example: "ab12cd.mp3" becomes "ab/ab12cd.mp3", so each two-character prefix gets its
            // own subfolder.
            return md5FileNameWithExtension.Substring(0, 2) + '/' + md5FileNameWithExtension;
        }

        public string BuildUri(string prefix, string md5FileNameWithExtension)
        {
            // Path.Combine joins the prefix and the sharded name, and the Replace turns Windows
            // separators into slashes so Uri accepts the result as a URL or file path. With a
            // remote prefix ending in /media/ and ab12.png, the result ends in /media/ab/ab12.png.
            // AbsoluteUri percent-encodes characters such as spaces.
            var path = System.IO.Path.Combine(prefix, BuildMd5Path(md5FileNameWithExtension));
            path = path.Replace("\\", "/");
            var uri = new Uri(path);
            return uri.AbsoluteUri;
        }

        public string BuildEmbeddedPath(string mediaName, string md5FileNameWithExtension)
        {
            // Produces a relative path such as EmbeddedMedia/intro.png: the media name plus the
            // extension of the MD5 file name, without sharding and without URI conversion.
            var path = System.IO.Path.Combine("EmbeddedMedia",
                mediaName + System.IO.Path.GetExtension(md5FileNameWithExtension));
            path = path.Replace("\\", "/");

            return path;
        }

        public string BuildStreamingAssetsUri(string mediaName, string md5FileNameWithExtension)
        {
            // Example: media name "intro" with "ab12.xml" gives StreamingAssetsPath/intro.xml.xml
            // as an absolute file URI.
            var extension = System.IO.Path.GetExtension(md5FileNameWithExtension);

            // Because iOS9 GM will not allow xml files to be loaded through CopyBundleResource
            // (even if they already have a different extension) we need to add on an additional
            // tiny extension at the end.
            
            var path = System.IO.Path.Combine(_paths.StreamingAssetsPath, mediaName + extension + extension);
            path = path.Replace("\\", "/");
            var uri = new Uri(path);
            return uri.AbsoluteUri;
        }

        public string BuildProcessedImlUri(string prefix, string activityName)
        {
            // Processed activity files sit directly under the prefix as name.iml.bytes, with no
            // sharding.
            var path = System.IO.Path.Combine(prefix, string.Format("{0}.iml.bytes", activityName));
            path = path.Replace("\\", "/");
            var uri = new Uri(path);
            return uri.AbsoluteUri;
        }

        public string GetImlsPath()
        {
            // The Imls directory is derived from the local media prefix by replacing "Media" with
            // "Imls", e.g. .../Media becomes .../Imls.
            var uri = new Uri(LocalMediaPrefix.Replace("Media", "Imls"));
            return uri.LocalPath;
        }

        public string GetProcessedImlPath(string activityName)
        {
            // Uses the same derived Imls directory, then converts the URI for
            // activityName.iml.bytes back to an OS path.
            var uri = new Uri(BuildProcessedImlUri(LocalMediaPrefix.Replace("Media", "Imls"), activityName));
            return uri.LocalPath;
        }

        public string DefaultLocalMediaPath
        {
            get
            {
                if (string.IsNullOrEmpty(DefaultLocalPath))
                {
                    return string.Empty;
                }

                // Local media lives in a "Media" folder under the platform base directory;
                // GetImlsPath relies on this folder name.
                return System.IO.Path.Combine(DefaultLocalPath, "Media");
            }
        }

        /// <summary>
        /// Reads a storelocalfilesperuser=true|false setting from the AppConfiguration text asset,
        /// case-insensitively. It defaults to true when the asset or the key is missing.
        /// </summary>
        private bool _shouldStoreLocalFilesPerUser()
        {
            if (_appConfiguration == null)
            {
                var textAsset = _resourceLoader.LoadTextAsset("AppConfiguration");
                if (textAsset != null)
                {
                    _appConfiguration = textAsset.Text;
                }
                else
                {
                    _appConfiguration = string.Empty;
                }
            }

            if (_appConfiguration != null)
            {
                var match = Regex.Match(_appConfiguration, @"storelocalfilesperuser\=(true|false)", RegexOptions.IgnoreCase);
                if (match.Success == true)
                {
                    // The regex already guarantees the captured group is true or false, so the
                    // parse cannot fail.
                    return bool.Parse(match.Groups[1].ToString().ToLower());
                }
            }

            return true;
        }

    public string DefaultLocalPath
        {
            get
            {
                // The order of checks matters. Windows standalone uses the machine-wide common
                // application data folder. iPad, and OS X with per-user storage on, use
                // Library/Caches beside the persistent data path. OS X with per-user storage off
                // uses a fixed system-wide Application Support folder. Everything else uses the
                // persistent data path, or empty when that is unset.
                string path = string.Empty;

                if (_application.IsStandaloneWindows)
                {
					path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Northwind");
                }
                else if (_application.IsIPad || (_application.IsStandaloneOSX && _shouldStoreLocalFilesPerUser()))
                {
                    // "../" climbs out of the persistent data folder to the sibling Library/Caches
                    // folder.
                    path = System.IO.Path.Combine(_paths.PersistentDataPath, "../Library/Caches");
                }
                else if (_application.IsStandaloneOSX && !_shouldStoreLocalFilesPerUser())
                {
                    path = "/Library/Application Support/Northwind Studio";
                }
                else
                {
                    if (string.IsNullOrEmpty(_paths.PersistentDataPath))
                    {
                        return string.Empty;
                    }
                    path = _paths.PersistentDataPath;
                }

                return path;
            }
        }

        private string LocalMediaPrefix
        {
            get
            {
                // Only a non-empty value stays cached; an empty default is recomputed on every
                // access.
                if (string.IsNullOrEmpty(_localMediaPrefix))
                {
                    _localMediaPrefix = DefaultLocalMediaPath;
                }

                return _localMediaPrefix;
            }
        }

        private string RemoteMediaPrefix
        {
            get
            {
                if (string.IsNullOrEmpty(_remoteMediaPrefix))
                {
                    // Read from the session once and then cached, so later changes to the
                    // session's best server are not seen by this instance.
                    _remoteMediaPrefix = _sessionData.MediaServerInfo.BestMediaServer;
                    if (string.IsNullOrEmpty(_remoteMediaPrefix))
                    {
                        _remoteMediaPrefix = DefaultRemoteMediaPrefix;
                    }
                    
                }

                return _remoteMediaPrefix;
            }
        }
    }
}
