using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// Reads activity-specific data written as a launch URL's query is: key=value pairs joined
    /// by '&amp;', each part URL-escaped. No data gives null, as the URL parser passes it on.
    /// </summary>
    public class ActivitySpecificDataBuilder : IActivitySpecificDataBuilder
    {
        public Dictionary<string, string> BuildActivitySpecificDictionary(string activitySpecificData)
        {
            if (string.IsNullOrEmpty(activitySpecificData))
            {
                return null;
            }

            var dictionary = activitySpecificData
                .TrimStart('?')
                .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(
                    parts => Uri.UnescapeDataString(parts[0]),
                    parts => parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty);

            return dictionary.Count == 0 ? null : dictionary;
        }
    }
}
