/*
 * Declares an on-screen clock that can start, stop, flash, highlight, reset, and get or set its
 * time as a string; Download returns a wait event.
 */
using Imagine.Interface.Event;
using QuaviTix;

namespace Imagine.Interface.Media
{
    public interface IGraphicalClock
    {
        bool IsRunning { get; }
        Point Location { get; set; }
        void Start();
        void Stop();
        void StartFlashing();
        void StopFlashing();
        void Highlight();
        void Unhighlight();
        void Reset();
        string GeTime();
        void SetTime(string time);
        DownloadWaitEvent Download();
        void Dispose();
    }
}
