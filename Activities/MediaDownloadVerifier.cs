/*
 * Checks that downloaded media exists on disk and matches an expected MD5, either for a single
 * file or for a directory of files.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix;

namespace Imagine.Activities
{
    public class MediaDownloadVerifier
    {
        private readonly IFile _file;
        private readonly IMd5Utility _md5;

        public MediaDownloadVerifier(IFile file, IMd5Utility md5)
        {
            _file = file;
            _md5 = md5;
        }

        public bool SingleFileMediaIsOnDisk(string path)
        {
            return _file.Exists(path);
        }

        public bool MultiFileMediaIsOnDisk(IEnumerable<string> paths)
        {
            // All returns true for an empty path list, so an empty list counts as present.
            return paths.All(SingleFileMediaIsOnDisk);
        }

        public bool SingleFileMd5IsValid(string expectedMd5, string path)
        {
            var actualMd5 = _md5.File(path);

            // This is plain string equality, so checksums that differ only in letter case count as
            // different.
            return (actualMd5 == expectedMd5);
        }

        public bool MultiFileMediaMd5IsValid(string expectedMd5, string path)
        {
            var actualMd5 = _md5.Directory(path);
            return (actualMd5 == expectedMd5);
        }

        public bool SingleFileMediaIsValid(string path, string expectedMd5)
        {
            return SingleFileMediaIsOnDisk(path) && SingleFileMd5IsValid(expectedMd5, path);
        }

        public bool MultiFileMediaIsValid(string directory, List<string> paths, string expectedMd5)
        {
            // Existence is checked for each listed path, but the checksum is taken over the
            // directory argument, not the list; && skips hashing when any file is missing.
            return MultiFileMediaIsOnDisk(paths) && MultiFileMediaMd5IsValid(expectedMd5, directory);
        }
    }
}
