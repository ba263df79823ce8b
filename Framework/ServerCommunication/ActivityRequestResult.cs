using System.Collections.Generic;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    /// <summary>
    /// The outcome of asking the server for the next activity: on success, the client class name
    /// of the activity to load, its data set and its activity-specific data.
    /// </summary>
    public class ActivityRequestResult : RequestResult
    {
        /// <summary>
        /// TimesThrough stays null when the server did not say how many times the activity was
        /// played.
        /// </summary>
        public ActivityRequestResult(bool success, string nextActivity, int nextDataset = 0, Dictionary<string, string> activitySpecificData = null, int? timesThrough = null)
            : base(success)
        {
            NextActivity = nextActivity;
            NextDataset = nextDataset;
            ActivitySpecificData = activitySpecificData;
            TimesThrough = timesThrough;
        }

        public string NextActivity { get; private set; }

        public int NextDataset { get; private set; }

        public Dictionary<string, string> ActivitySpecificData { get; private set; }

        public int? TimesThrough { get; private set; }
    }
}
