/*
 * Turns an activity-specific data string into a dictionary of string keys and values.
 */
using System.Collections.Generic;

namespace Imagine.Activities.Framework {
    public interface IActivitySpecificDataBuilder {
        Dictionary<string, string> BuildActivitySpecificDictionary(string activitySpecificData);
    }
}
