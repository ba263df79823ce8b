/*
 * Reports a queued file skipped because the download hash said its destination needs no write,
 * carrying its path, URL and media set.
 */
using System;

namespace Imagine.Activities
{
    public class DownloadedSkippedEventArgs : EventArgs
    {
        public DownloadedSkippedEventArgs(string path, string url, string mediaSetName)
        {
            Path = path;
            Url = url;
            MediaSetName = mediaSetName;
        }
        public string Path { get; private set; }
        public string Url { get; private set; }
        public string MediaSetName { get; private set; }
    }
}
