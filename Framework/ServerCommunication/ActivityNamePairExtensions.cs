/*
 * Extension helpers that map between activity class names and sequence names in a collection of
 * name pairs, and turn a pair's sequence name into the engine's Activity enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Data.Runtime;

namespace Imagine.Framework.ServerCommunication
{
    public static class ActivityNamePairExtensions
    {
        public static string GetSequenceName(this ICollection<ActivityNamePair> activities, string className)
        {
            // First throws InvalidOperationException when no pair matches; only GetClassName
            // rewraps it with the missing name.
            return activities.First(x => x.ClassName == className).SequenceName;
        }

        public static string GetClassName(this ICollection<ActivityNamePair> activities, string sequenceName)
        {
            try
            {
                return activities.First(x => x.SequenceName == sequenceName).ClassName;
            }
            catch (InvalidOperationException)
            {
                throw new InvalidOperationException("Failed to find activity: " + sequenceName);
            }
        }

        public static Activity ToEngineEnum(this ActivityNamePair sequenceName)
        {
            try
            {
                // Parsing is case-sensitive. A null sequence name also lands in the catch, since
                // ArgumentNullException derives from ArgumentException.
                return (Activity)Enum.Parse(typeof (Activity), sequenceName.SequenceName);
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("The activity name: " + sequenceName.SequenceName + " does not exist in the Imagine.Data.Runtime.Activity enum, chances are you have outdated engine dlls", ex);
            }
        }
    }
}
