using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// Reads activity-specific data written as a launch URL's query is: key=value pairs joined
    /// by '&amp;', each part URL-escaped. No data gives an empty dictionary: the activity and its
    /// automation look keys up in it without a null check.
    /// </summary>
    public class ActivitySpecificDataBuilder : IActivitySpecificDataBuilder
    {
        public Dictionary<string, string> BuildActivitySpecificDictionary(string activitySpecificData)
        {
            return (activitySpecificData ?? string.Empty)
                .TrimStart('?')
                .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(
                    parts => Uri.UnescapeDataString(parts[0]),
                    parts => parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty);
        }
    }
}
