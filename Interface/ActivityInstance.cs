using System.Collections.Generic;

namespace Imagine.Interface
{
    /// <summary>
    /// An activity queued to be played: its name, dataset and activity-specific data.
    /// </summary>
    public class ActivityInstance
    {
        public ActivityInstance(string activity, int dataset, Dictionary<string, string> activitySpecificData)
        {
            Activity = activity;
            Dataset = dataset;
            ActivitySpecificData = activitySpecificData;
        }

        public string Activity { get; private set; }
        public int Dataset { get; private set; }
        public Dictionary<string, string> ActivitySpecificData { get; private set; }
    }
}
