using System;
using System.Collections.Generic;
using Imagine.Business.Model;

namespace Imagine.Interface.WireEntities.ActivityCompleted
{
    /// <summary>
    /// What the cloud is told about a completed activity: which activity and data set, how long it
    /// took, its skill scores, the data it saved and the results of a test section. Empty lists
    /// are sent as null.
    /// </summary>
    public class CompletedActivityData
    {
        public string Activity { get; set; }

        public int DataSetNum { get; set; }

        public TimeSpan ElapsedTime { get; set; }

        public List<Score> Scores { get; set; }

        public List<ActivitySavedData> ActivitySavedDataCollection { get; set; }

        public TestSectionInstance TestSectionInstance { get; set; }
    }
}
