/*
 * Writes media bytes to a path, creating the parent directory first if it is missing. It then
 * checks the written file against the MD5 parsed from that path. The return value is the result of
 * that check, so a completed write that fails verification reports false.
 */
using System.IO;
using QuaviTix;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Media
{
    public class MediaCacher : IMediaCacher
    {
        private readonly IFile _file;
        private readonly IDirectory _directory;
        private readonly MediaDownloadVerifier _mediaDownloadVerifier;

        public MediaCacher(IFile file, IDirectory directory, MediaDownloadVerifier mediaDownloadVerifier)
        {
            _file = file;
            _directory = directory;
            _mediaDownloadVerifier = mediaDownloadVerifier;
        }

        public bool Cache(string path, byte[] bytes)
        {
            if (!_directory.Exists(Path.GetDirectoryName(path)))
            {
                _directory.Create(Path.GetDirectoryName(path));
            }

            _file.WriteAllBytes(path, bytes);
            return _mediaDownloadVerifier.SingleFileMediaIsValid(path, BelteBexPathUtilities.ParseMediaMd5FromPath(path));
        }
    }
}
