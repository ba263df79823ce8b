/*
 * Declares a loader that produces a MediaElement, raises LoadCompleted, checks download status and
 * can be marked for another download.
 */
using Imagine.Interface.Event;
using System;

namespace Imagine.Interface.Media
{
    public interface IMediaElementLoader
    {
        event EventHandler<MediaLoadCompletedEventArgs> LoadCompleted;
        MediaElement MediaElement { get; }
        void Dispose();
        void Load();
        void MarkForRedownload();
        bool CheckDownloadStatus();
    }
}
