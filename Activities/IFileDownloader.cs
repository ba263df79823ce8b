/*
 * Disposable downloader that starts a URL-to-file download and exposes completion, error and byte
 * counts.
 */
using System;
using UnityEngine;

namespace Imagine.Activities
{
    public interface IFileDownloader : IDisposable
    {
        void BeginFileDownload(Uri url, string destination);

        bool IsDone { get; }

        object Error { get; }
        
        int BytesDownloaded { get; }

        int TotalBytes { get; }
    }
}
