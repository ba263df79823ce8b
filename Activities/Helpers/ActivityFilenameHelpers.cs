/*
 * Turns an activity name or type into the base filename used for its data files, treating a class
 * whose name starts with Test as its concrete base class. It also looks up a type by name, first
 * the fast way and then across all loaded assemblies.
 */
using System;
using Imagine.Activities;
using Imagine.Framework;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Helpers
{
    public static class ActivityFilenameHelpers
    {
        private static string _nameSpace = "Imagine.Activities.";

        /// <summary>
        /// A name that maps to no activity type is returned unchanged, so its original case and
        /// prefixes are kept.
        /// </summary>
        public static string GetActivityFilename(string activityName)
        {
            string activityFilename = activityName;

            Type type = ActivityNameMap.GetActivityTypeFromName(activityName);
            if (type == null)
            {
                return activityFilename;
            }
            return GetActivityFilename(type);
        }

        public static string GetActivityFilename(Type activity)
        {
            // A null type gives an empty string, which callers then join into paths.
            if (activity == null)
            {
                return string.Empty;
            }

            var activityName = Imagine.Interface.Static.Persistent.NextActivity;

            var type = activity;

            // name of a test sequence folder: "test_the_seq"
            // name of a test sequence activity class: "TestTheSeq"
            if (type != null)
            {
                // Walks up through Test-prefixed classes, so TestTheSeq deriving from TheSeq gives
                // TheSeq. The walk stops and keeps the Test name when the base class is abstract,
                // and it continues while base names still start with Test.
                while (type.Name.StartsWith("Test"))
                {
                    if (type.BaseType.IsAbstract)
                    {
                        break;
                    }
                    type = type.BaseType;
                }
                activityName = type.Name;
            }

            return activityName;
        }

        /// <summary>
        /// Type.GetType finds a name without an assembly qualifier only in the calling assembly and
        /// the core library. The loop then tries every loaded assembly and returns the first match,
        /// or null if none has it.
        /// </summary>
        public static Type GetType(string typeName)
        {
            // try fast version first
            var type = Type.GetType(typeName);
            if (type != default(Type))
                return type;

            // fallback to slower version
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = asm.GetType(typeName);
                if (type != default(Type))
                    return type;
            }

            return null;
        }
    }
}
