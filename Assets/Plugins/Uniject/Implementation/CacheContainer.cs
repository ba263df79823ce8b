/*
 * Stores downloaded media bytes under a local media root and reports whether a cached copy of a
 * given path exists. TryGetFilePath and Cache both map the requested path through
 * GetLocalMediaLookupPath, so a file written by Cache for a path is the one TryGetFilePath looks
 * for with that same path. Both return false and touch nothing when CanCache is false.
 */
using System.Text.RegularExpressions;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;

namespace Assets.Plugins.Uniject.Implementation
{
    public class CacheContainer : ICacheContainer
    {
        private readonly IFile _file;
        private readonly IDirectory _directory;
        private readonly IApplication _application;
        private readonly IMediaPathResolver _mediaPathResolver;
        private readonly IMd5Utility _md5Utility;
        /// <summary>
        /// Not anchored: it matches any run of 32 ASCII letters or digits anywhere in the name, so
        /// a longer name containing such a run also counts as hash-named.
        /// </summary>
        private readonly Regex _md5Regex = new Regex(@"[a-zA-Z0-9]{32}");

        public CacheContainer(IFile file, IDirectory directory, IApplication application, IMediaPathResolver mediaPathResolver, IMd5Utility md5Utility)
        {
            _file = file;
            _directory = directory;
            _application = application;
            _mediaPathResolver = mediaPathResolver;
            _md5Utility = md5Utility;
        }

        /// <summary>
        /// Succeeds only when caching is enabled and the mapped local file exists; in every other
        /// case finalPath stays null.
        /// </summary>
        public bool TryGetFilePath(string path, out string finalPath)
        {
            finalPath = null;

            if (CanCache)
            {
                string cachePath = GetLocalMediaLookupPath(path);
                if (_file.Exists(cachePath))
                {
                    finalPath = cachePath;
                    return true;
                }
            }

            return false;
        }

        public bool Cache(string path, byte[] bytes)
        {
            if (CanCache && !_file.Exists(path))
            {
                string fileName = System.IO.Path.GetFileNameWithoutExtension(path);
                // A name like a 32-character hash is written only if it equals the digest of the
                // bytes exactly, character for character; names without such a run are written
                // unchecked.
                if (!string.IsNullOrEmpty(fileName) && _md5Regex.IsMatch(fileName) && _md5Utility.Bytes(bytes) != fileName)
                {
                    // the file name is an MD5 hash, but it doesn't match the actual data - so bail
                    return false;
                }

                string savePath = GetLocalMediaLookupPath(path);
                string direcotry = System.IO.Path.GetDirectoryName(savePath);

                // The directory is created first so that WriteAllBytes has a folder to write into
                // for nested paths.
                if (!_directory.Exists(direcotry))
                    _directory.Create(direcotry);

                _file.WriteAllBytes(savePath, bytes);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Example: on a platform other than iPad, standalone OSX or Android, "media/a/b.iml"
        /// becomes "media\a\b.iml", then goes under "lookups", giving DefaultLocalMediaPath
        /// combined with "lookups\media\a\b.iml".
        /// </summary>
        private string GetLocalMediaLookupPath(string url)
        {
            string tempUrl = url;

            if (!_application.IsIPad && !_application.IsStandaloneOSX && !_application.IsAndroid)
            {
                tempUrl = url.Replace("/", @"\");
            }

            // Tests the original url, and any ending "iml" matches, not only a ".iml" extension.
            if (url.EndsWith(@"iml"))
            {
                tempUrl = System.IO.Path.Combine("lookups", tempUrl);
            }

            return System.IO.Path.Combine(_mediaPathResolver.DefaultLocalMediaPath, tempUrl);
        }

        /// <summary>
        /// Virtual so a subclass can change when caching is allowed.
        /// </summary>
        protected virtual bool CanCache
        {
            get { return !_application.CachingMode.Equals(CachingMode.Unknown); }
        }
    }
}
