/*
 * Broadcasts activity start and finish notices to any subscribers, passing the activity name, the
 * dataset and activity-specific key-value data.
 */
using System.Collections.Generic;
using System;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Application-wide notice of activities starting and finishing, with the activity name,
    /// dataset and activity-specific data.
    /// </summary>
    public class ApplicationGeneralEvents
    {
        public event Action<string, int, Dictionary<string, string>> ActivityStarted;
        public event Action<string, int, Dictionary<string, string>> ActivityFinished;

        public void FireActivityStarted(string activityName, int dataSet, Dictionary<string, string> activitySpecific)
        {
            // Copying the delegate to a local before the null check avoids a race in which the
            // last subscriber leaves between the check and the call.
            var handler = ActivityStarted;
            // With no subscribers, the call does nothing.
            if (handler != null)
                handler(activityName, dataSet, activitySpecific);
        }

        public void FireActivityFinished(string activityName, int dataSet, Dictionary<string, string> activitySpecific)
        {
            var handler = ActivityFinished;
            if (handler != null)
                handler(activityName, dataSet, activitySpecific);
        }
    }
}
