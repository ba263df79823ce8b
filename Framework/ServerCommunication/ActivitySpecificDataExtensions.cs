using System.Collections.Generic;
using System.Linq;
using Imagine.Business.Model;

namespace Imagine.Framework.ServerCommunication
{
    public static class ActivitySpecificDataExtensions
    {
        /// <summary>
        /// Turns the name/value pairs that come with a next activity into the dictionary the
        /// activity is launched with, the same way the engine path does: no data or an empty list
        /// gives null, and two entries with the same name throw.
        /// </summary>
        public static Dictionary<string, string> ToActivitySpecificDictionary(this ActivitySpecificData[] activitySpecificData)
        {
            if (activitySpecificData == null)
            {
                return null;
            }

            var dictionary = activitySpecificData.ToDictionary(asd => asd.Name, asd => asd.Value);
            return dictionary.Count == 0 ? null : dictionary;
        }
    }
}
