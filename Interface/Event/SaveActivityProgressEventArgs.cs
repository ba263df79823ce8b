using System;
using System.Collections.Generic;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised when an activity has progress to save for the student, so it can resume later.
    /// </summary>
    public class SaveActivityProgressEventArgs : EventArgs
    {
        public Dictionary<string, string> SavedData { get; set; }
    }
}
