using System.Collections.Generic;
using QuaviTix;

namespace Imagine.Interface.Static
{
    /// <summary>
    /// State that outlives a scene reload. Every activity change reloads the scene, so the loader
    /// writes the next activity, its dataset and activity-specific settings here before the reload
    /// and the new scene reads them back. It also keeps session variables (server responses kept
    /// for the session), the activity queue and the debug window's place.
    /// </summary>
    public static class Persistent
    {
        private const string ActivityMenuName = "ActivityMenu";

        private const string AutomationClientMenuName = "AutomationClientMenu";

        static Persistent()
        {
            SessionVariables = new Dictionary<string, object>();
            ActivityMenuJsonPath = "DynamicData/" + ActivityMenuName + ".json";
        }

        public static string NextActivity { get; set; }

        public static int DataSet { get; set; }

        public static Dictionary<string, string> ActivitySpecific { get; set; }

        public static int TimesThrough { get; set; }

        public static Queue<ActivityInstance> QueuedActivites { get; set; }

        public static Dictionary<string, object> SessionVariables { get; private set; }

        /// <summary>
        /// The dynamic-data file of the activity menu that <see cref="LoadMenuNext"/> chose.
        /// </summary>
        public static string ActivityMenuJsonPath { get; private set; }

        public static Rect DebugStatusWindowRect { get; set; }

        public static bool DebugStatusWindowShowing { get; set; }

        public static bool ProtectedKeysEnabled { get; set; }

        /// <summary>
        /// Makes an activity menu the next activity. The prefix picks the menu: "" for the
        /// activity menu, "Spanish" for the Spanish one.
        /// </summary>
        public static void LoadMenuNext(string menuPrefix)
        {
            NextActivity = (menuPrefix ?? string.Empty) + ActivityMenuName;
            ActivityMenuJsonPath = "DynamicData/" + NextActivity + ".json";
        }

        /// <summary>
        /// Makes the automation client menu the next activity.
        /// </summary>
        public static void LoadAutomationClientMenu()
        {
            NextActivity = AutomationClientMenuName;
        }
    }
}
