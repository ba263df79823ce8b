/*
 * Reports a finished download with its destination, URL and media set. ExpectedSize is the size
 * given when the file was queued and BytesDownloaded is what the downloader reported, so handlers
 * can compare them. RemainingAttempts is the retry count left.
 */
using System;

namespace Imagine.Activities
{
    public class FileDownloadedEventArgs : EventArgs
    {
        public FileDownloadedEventArgs(string path, string url, int expectedSize, int bytesDownloaded, int remainingAttempts, string mediaSetName)
        {
            MediaSetName = mediaSetName;
            Path = path;
            Url = url;
            ExpectedSize = expectedSize;
            BytesDownloaded = bytesDownloaded;
            RemainingAttempts = remainingAttempts;
        }

        public string Url { get; private set; }
        public string Path { get; private set; }
        public int ExpectedSize { get; private set; }
        public int BytesDownloaded { get; private set; }
        public int RemainingAttempts { get; private set; }
        public string MediaSetName { get; private set; }
    }
}
