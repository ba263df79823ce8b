/*
 * Loads the next activity, either the default next one or a named activity with a dataset and
 * extra options.
 */
using System.Collections.Generic;
using System;

namespace Imagine.Interface.Framework
{
    public interface IActivityLoader
    {
        void GetNextActivity();
        void GetNextActivity(string activity, int dataSet = 0, Dictionary<string, string> activitySpecific = null, Guid? reviewableActivityNode = null, int? timesThrough = null);
    }
}
