using System.Collections.Generic;
using System;
using Imagine.Interface.Enum;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Raised when an activity ends: which activity and dataset, how it was skipped if it was,
    /// and whether it was played outside the sequence.
    /// </summary>
    public class ActivityEndedEventArgs : EventArgs
    {
        public string Activity { get; set; }
        public int DataSet { get; set; }
        public Dictionary<string, string> ActivitySpecific { get; set; }
        public SkipType? SkippedType { get; set; }
        public bool NonSequencedActivity { get; set; }
        public Guid? ReviewableActivityNode { get; set; }
    }
}
