using System.IO;
using QuaviTix;
using SharpCompress.Common;
using SharpCompress.Readers;

namespace Imagine.Activities.Media
{
    public class SharpCompressReaderFactory : IReaderFactory
    {
        private readonly string _localMediaDirectory;
        private readonly IFile _file;
        private readonly IDirectory _directory;

        public SharpCompressReaderFactory(string localMediaDirectory, IFile file, IDirectory directory)
        {
            _localMediaDirectory = localMediaDirectory;
            _file = file;
            _directory = directory;
        }

        public IReader Create(Stream archive)
        {
            // LeaveStreamOpen leaves the archive stream open, so the caller keeps ownership and
            // must close it; MediaUnarchiver does this with its using block.
            var reader = ReaderFactory.Open(archive, new ReaderOptions { LeaveStreamOpen = true });

            return new SharpCompressReader(_localMediaDirectory, reader, _file, _directory);
        }

    }
}
