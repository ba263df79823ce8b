using System.Collections.Generic;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// The preference keys the program reads and writes. Server settings are applied only to
    /// these keys. GetDefault gives the value a missing preference reads as.
    /// </summary>
    public static class PreferenceKeys
    {
        public static readonly HashSet<string> AllKeys = new HashSet<string>
        {
            "AlternateProduct",
            "AppVersion",
            "AutomationID",
            "CachedLanguages",
            "CachingMode",
            "CloudSiteCode",
            "CustomBrowser",
            "DebugLogging",
            "DebugSetDate",
            "DemoActivated",
            "DomainId",
            "EnableHttps",
            "EngineAddress",
            "LastAuthenticationTime",
            "LessonPointer",
            "LogOnScreen",
            "LogUploadRetryStep",
            "LogUploadRetryWaitStart",
            "LoggedInUser",
            "MenuModeStudentL1",
            "MenuModeStudentLanguageSupportOptions",
            "ProductFeature",
            "ProxyPassword",
            "ProxyUser",
            "StudentNumber",
            "WebProxy",
            "launchUrl",
        };

        /// <summary>
        /// The default of a preference that has not been set. No key has a default of its own, so
        /// this is the type's fallback given by the caller (empty string, 0, -1 or false).
        /// </summary>
        public static object GetDefault(string key, object fallback)
        {
            return fallback;
        }
    }
}
