/*
 * Hands out a new TcpFileDownloader for each Create call, sharing the directory and file services;
 * each downloader closes its connection after one download, so one is needed per file.
 */
using QuaviTix;

namespace Imagine.Activities
{
    public class TcpFileDownloaderFactory : IFileDownloaderFactory
    {
        private readonly IDirectory _directory;
        private readonly IFile _file;

        public TcpFileDownloaderFactory(IDirectory directory, IFile file)
        {
            _directory = directory;
            _file = file;
        }

        public IFileDownloader Create()
        {
            return new TcpFileDownloader(_directory, _file);
        }
    }
}
