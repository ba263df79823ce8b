/*
 * Turns an incoming URL into a request to load an activity by recognising one of three URL shapes
 * and passing the pieces to the activity loader. HandleUrl drops the URL when neither the engine
 * address nor the cloud site code preference is set. Otherwise it tries, in order, a legacy
 * custom-scheme pattern, a hash fragment, and an absolute URI carrying query parameters. Every
 * successful branch ends in LaunchActivity: the string overload turns raw activity-specific text
 * into a dictionary through the builder, and the dictionary overload skips any request identical
 * to what Persistent already holds. LinqExtensions supplies the null-tolerant helpers used for
 * query parsing and for that comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities.Framework;
using QuaviTix.Extensions;
using QuaviTix.Web;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using Uniject;

namespace Imagine.Activities
{
    /// <summary>
    /// Implements IUrlHandler; the injected builder, logger, loader and preferences are held for
    /// the lifetime of the parser.
    /// </summary>
    public class ActivityLaunchingUrlParser : IUrlHandler
    {
        private readonly IActivitySpecificDataBuilder _activitySpecificDataBuilder;
        private readonly ILogger _logger;
        private readonly IActivityLoader _activityLoader;
        private readonly IPreferences _preferences;

        public ActivityLaunchingUrlParser(IActivitySpecificDataBuilder activitySpecificDataBuilder, ILogger logger,
          IActivityLoader activityLoader, IPreferences preferences)
        {
            _activitySpecificDataBuilder = activitySpecificDataBuilder;
            _logger = logger;
            _activityLoader = activityLoader;
            _preferences = preferences;
        }

        /// <summary>
        /// A null or empty URL throws before the preference check, so it raises even when nothing
        /// is configured yet.
        /// </summary>
        public void HandleUrl(string url)
        {
            _logger.DebugFormat("ActivityLaunchingUrlParser.HandleUrl: '{0}'", url);

            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("url cannot be empty or null.", url);
            }

            // No engine address or cloud site code set (at the time of this writing, 
            // these occur during player redemption for the first time or after a factory reset). 
            // There's no need to load an activity yet and no need to process this URL at all.
            if (string.IsNullOrEmpty(_preferences.GetString("EngineAddress"))
              && string.IsNullOrEmpty(_preferences.GetString("CloudSiteCode")))
            {
                _logger.DebugFormat("Ignoring URL: '{0}' because the engine address or cloud site code hasn't been set yet.", url);
                return;
            }

            // Unanchored match for a scheme beginning with the fixed word plus any word
            // characters, then "://", a word-character activity name, a slash, a digit-only
            // dataset and an optional final segment without slashes; e.g.
            // "<scheme>://Reading/3/x%3D1" gives activity "Reading", dataset 3 and specific data
            // "x=1" after unescaping.
            Match legacyUrlMatch = Regex.Match(url, @"bridevik\w*://(\w+)/(\d+)(?:/([^/]+)){0,1}");
            // Matches a '#' followed by a word character anywhere in the URL; it is consulted only
            // when the legacy pattern fails, so a legacy URL containing '#' still takes the legacy
            // branch.
            Match webPlayerUrlMatch = Regex.Match(url, @"#(\w+)");

            if (legacyUrlMatch.Success)
            {
                ParseLegacyUrl(legacyUrlMatch);
            }
            else if (webPlayerUrlMatch.Success)
            {
                ParseWebPlayerUrl(url);
            }
            else if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                _logger.DebugFormat("Ignoring URL: '{0}' because it is not well formed.", url);
                return;
            }
            else
            {
                var queryParams = HttpUtility.ParseQueryString(new Uri(url).Query);

                string activity;
                queryParams.TryGetValue("activity", out activity);
                string dataSetRaw;
                // A missing or non-numeric dataset becomes null, which sends the URL to the menu
                // search below instead of launching.
                int? dataSet = queryParams.TryGetValue("dataset", out dataSetRaw) ? dataSetRaw.TryConvertToInt() : null;
                string activitySpecific;
                queryParams.TryGetValue("activityspecificdata", out activitySpecific);

                // If both activity and dataSet are provided, use them.
                if (activity != null && dataSet != null)
                {
                    // An empty activityspecificdata value is passed as null so the builder
                    // receives no data rather than an empty string.
                    LaunchActivity(activity, (int)dataSet, string.IsNullOrEmpty(activitySpecific) ? null : Uri.UnescapeDataString(activitySpecific));
                }
                else
                {
                    // Otherwise look for either "activitymenu" or "studentLogin" and load the student activity menu.
                    foreach (string entry in queryParams.Values)
                    {
                        // The values are searched, not the keys, case-insensitively; within each
                        // value "activitymenu" is tested before "studentlogin", and the first
                        // value in enumeration order that matches either one decides. For example
                        // "?page=ActivityMenu" loads ActivityMenu with dataset 0.
                        if (entry.ToLower().Contains("activitymenu"))
                        {
                            LaunchActivity("ActivityMenu", 0, (Dictionary<string, string>)null);
                            return;
                        }
                        if (entry.ToLower().Contains("studentlogin"))
                        {
                            LaunchActivity("Initial", 0, (Dictionary<string, string>)null);
                            return;
                        }
                    }

                    // Reached when no value names a menu or a login; the URL is logged and nothing
                    // loads.
                    _logger.DebugFormat("No activity information found in URL: '{0}'.", url);
                }
            }
        }

        /// <summary>
        /// Group 1 is the activity, group 2 the digits, group 3 the optional trailing segment.
        /// int.Parse accepts the digit run, but one beyond the int range throws OverflowException
        /// out of HandleUrl.
        /// </summary>
        private void ParseLegacyUrl(Match match)
        {
            string activity = match.Groups[1].Value;
            var dataSet = int.Parse(match.Groups[2].Value);
            // This pattern always yields four groups, so the Success flag is what decides whether
            // the trailing segment was present.
            var activitySpecific = match.Groups.Count > 3 && match.Groups[3].Success
                                    ? Uri.UnescapeDataString(match.Groups[3].Value)
                                    : null;
            LaunchActivity(activity, dataSet, activitySpecific);
        }

      //used for #scene/dataset links
        public void ParseWebPlayerUrl(string rawURL)
        {
            _logger.DebugFormat("ParseWebPlayerUrl: {0}", rawURL);
            var url = new Uri("http://a/" + rawURL.Substring(rawURL.IndexOf("#") + 1));
            var segments = url.Segments;

            //if we only have 2 segments, we are probably at a scene chooser
            if (segments.Length == 2 &&
              segments[1].ToLower() == "activitymenu")
            {
                LaunchActivity("ActivityMenu", 0, (Dictionary<string, string>)null);
                return;
            }

            // Only the form "#activity/dataset" is accepted; deeper or shallower paths are logged
            // and dropped.
            if (segments.Length != 3)
            {
                _logger.DebugFormat("ParseWebPlayerUrl failed: Wrong number of segments");
                return;
            }

            string activity = segments[1];
            // Non-final segments keep their trailing '/', which is removed here: "Reading/"
            // becomes "Reading".
            activity = activity.Substring(0, activity.Length - 1);

            int dataSet;
            try
            {
                // Only FormatException is handled; a number outside the int range throws
                // OverflowException to the caller.
                dataSet = int.Parse(segments[2]);
            }
            catch (FormatException)
            {
                _logger.DebugFormat("ParseWebPlayerUrl failed: Unable to parse dataset");
                return;
            }

            Dictionary<string, string> activitySpecific = null;
            if (url.Query.Length != 0)
            {
                string queryParams = url.Query.Substring(1);
                // Each pair is split on '='. A pair with no '=', or a repeated key, drops the link.
                try
                {
                    // Only the text between the first and second '=' becomes the value, so "a=1=2"
                    // stores "1".
                    activitySpecific = queryParams
                      .Split('&')
                      .ToDictionary(
                        v => Uri.UnescapeDataString(v.Split('=')[0]),
                        v => Uri.UnescapeDataString(v.Split('=')[1])
                      );
                }
                catch (IndexOutOfRangeException)
                {
                    _logger.DebugFormat("ParseWebPlayerUrl failed: Unable to parse query");
                    return;
                }
                catch (ArgumentException)
                {
                    _logger.DebugFormat("ParseWebPlayerUrl failed: Unable to parse query");
                    return;
                }

                if (activitySpecific.Count == 0)
                {
                    activitySpecific = null;
                }
            }
            _logger.DebugFormat("ParseWebPlayerUrl results: {0} {1} {2}", activity, dataSet, activitySpecific);
            LaunchActivity(activity, dataSet, activitySpecific);
        }

        /// <summary>
        /// Used by the legacy and query branches, whose specific data arrives as one string that
        /// the builder converts.
        /// </summary>
        private void LaunchActivity(string activity, int dataSet, string activitySpecific)
        {
            var activitySpecificDataDictionary = _activitySpecificDataBuilder.BuildActivitySpecificDictionary(activitySpecific);
            LaunchActivity(activity, dataSet, activitySpecificDataDictionary);
        }

        private void LaunchActivity(string activity, int dataSet, Dictionary<string, string> activitySpecificDataDictionary)
        {
            // Skips a request whose activity, dataset and specific data all equal the values in
            // Persistent. Dictionaries compare pair by pair in enumeration order, and null matches
            // only null.
            if (activity == Persistent.NextActivity &&
              dataSet == Persistent.DataSet &&
              activitySpecificDataDictionary.SequenceEqualOrNull(Persistent.ActivitySpecific))
            {
                _logger.DebugFormat("Activity info matches Persistent.  Assuming this request has already been processed.");
            }
            else
            {
                _logger.DebugFormat("Launching activity '{0}' dataset '{1}'...", activity, dataSet);
                _activityLoader.GetNextActivity(activity, dataSet, activitySpecificDataDictionary);
            }
        }
    }

    /// <summary>
    /// Small null-tolerant helpers used by the URL parser.
    /// </summary>
    internal static class LinqExtensions
    {
        /// <summary>
        /// Returns default(T) for a null collection instead of throwing.
        /// </summary>
        public static T SafeLastOrDefault<T>(this IEnumerable<T> collection)
        {
            return collection == null ? default(T) : collection.LastOrDefault();
        }

        /// <summary>
        /// Returns null for null or non-numeric text; "12" gives 12 and "12a" gives null.
        /// </summary>
        public static int? TryConvertToInt(this string str)
        {
            int value;
            return int.TryParse(str, out value) ? value : (int?)null;
        }

        /// <summary>
        /// Two nulls count as equal, and one null against a non-null counts as unequal; otherwise
        /// elements are compared in order.
        /// </summary>
        public static bool SequenceEqualOrNull<T>(this IEnumerable<T> lhs, IEnumerable<T> rhs)
        {
            if (lhs == null && rhs == null)
            {
                return true;
            }
            if (lhs == null || rhs == null)
            {
                return false;
            }
            return lhs.SequenceEqual(rhs);
        }
    }
}
