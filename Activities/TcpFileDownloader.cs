/*
 * Downloads one URL to a file over a TCP connection. BeginFileDownload starts an asynchronous
 * connect, and its completion callback creates the target directory, opens the file and hands both
 * streams to an HttpStreamDownloader. Callers poll IsDone, Error and the byte counts; on failure
 * the partial file is deleted and the exception text is recorded.
 */
using System;
using System.IO;
using System.Net.Sockets;
using QuaviTix;

namespace Imagine.Activities
{
    public class TcpFileDownloader : IDisposable, IFileDownloader
    {
        private readonly TcpClient _tcpClient = new TcpClient();
        private readonly IDirectory _directory;
        private readonly IFile _file;
        private Uri _url;
        private string _destination;
        private HttpStreamDownloader _downloader;

        public TcpFileDownloader(IDirectory directory, IFile file)
        {
            _directory = directory;
            _file = file;
        }

        public bool IsDone { get; private set; }
        public object Error { get; private set; }
        /// <summary>
        /// Progress reads zero until the connection is up and the downloader exists.
        /// </summary>
        public int BytesDownloaded { get { return _downloader == null ? 0 : _downloader.BytesDownloaded; } }
        public int TotalBytes { get { return _downloader == null ? 0 : _downloader.TotalBytes; } }

        public void Dispose()
        {
            _tcpClient.Close();
        }

        public void BeginFileDownload(Uri url, string destination)
        {
            _url = url;
            _destination = destination;

            try
            {
                // A connect that fails at once is reported the same way as a later failure,
                // through Error and IsDone.
                _tcpClient.BeginConnect(url.DnsSafeHost, url.Port, OnConnectComplete, null);
            }
            catch (Exception e)
            {
                Error = e.ToString();
                IsDone = true;
            }
        }

        private void OnConnectComplete(IAsyncResult ar)
        {
            try
            {
                _tcpClient.EndConnect(ar);

                _directory.Create(Path.GetDirectoryName(_destination));

                using (var fileStream = _file.OpenWrite(_destination))
                {
                    using (var netStream = _tcpClient.GetStream())
                    {
                        _downloader = new HttpStreamDownloader(netStream, fileStream);
                        _downloader.DownloadStream(_url);
                    }
                }
            }
            catch (Exception e)
            {
                // Removing the partial file is best effort; a failure to delete must not hide the
                // original error.
                try { _file.Delete(_destination); }
                catch (Exception) {}
                Error = e.ToString();
            }
            finally
            {
                _tcpClient.Close();
            }
            // IsDone is set last, after the streams are closed and Error is filled in, so a poller
            // that sees it true can read the finished file or the error.
            IsDone = true;
        }
    }
}
