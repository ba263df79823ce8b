/*
 * Event data telling handlers whether a download wait applies, and TimeToWait.
 */
using System;

namespace Imagine.Activities.Content
{
    public class WaitingForDownloadEventArgs : EventArgs
    {
        public bool Waiting { get; set; }
        public int TimeToWait { get; set; }
    }
}
