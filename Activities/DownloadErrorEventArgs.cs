/*
 * Carries the details of a media download that the queue gave up on. IsArchive reports whether the
 * URL names a ZIP archive, judged by the compression utility.
 */
using System;
using QuaviTix;

namespace Imagine.Activities
{
    public class DownloadErrorEventArgs : EventArgs
    {
        public DownloadErrorEventArgs(string url, string mediaSetName, string error)
        {
            Url = url;
            MediaSetName = mediaSetName;
            Error = error;
        }

        public string Url { get; private set; }
        public string MediaSetName { get; private set; }
        public string Error { get; private set; }

        public bool IsArchive
        {
            get { return CompressionTypeUtil.GetCompressionType(Url) == CompressionType.ZIP; }
        }
    }
}
