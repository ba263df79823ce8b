/*
 * Feeds addresses to ActivityLaunchingUrlParser.HandleUrl and compares the loads it asks of a
 * recording loader. Parser builds the parser with preferences that hold the given engine address
 * and an empty site code, and whether that address is empty decides whether links load at all. The
 * static Persistent state names the activity already running, so the tests set it and put it back
 * to null.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Static;
using Uniject.Impl;
using Xunit;

namespace Imagine.Activities.Tests.Framework
{
    /// <summary>
    /// The launch URL names the activity the start-up loads (ActivityLaunchingUrlParser, as the
    /// URL delegator hands it the page's address).
    /// </summary>
    // The engine stand-in's state (preferences, scenes, time) is one per process.
    [Collection("Engine stand-in")]
    public class LaunchUrlTests
    {
        private class RecordingLoader : IActivityLoader
        {
            /// <summary>
            /// Holds one entry per request, written as "activity/dataset/data", in the order the
            /// parser made the requests.
            /// </summary>
            public readonly List<string> Loads = new List<string>();

            public void GetNextActivity()
            {
                // None of the expected entries is "next", so the assertions hold only while the
                // parser never uses this overload.
                Loads.Add("next");
            }

            public void GetNextActivity(string activity, int dataSet = 0, Dictionary<string, string> activitySpecific = null,
                Guid? reviewableActivityNode = null, int? timesThrough = null)
            {
                // Joins the keys with commas, then "=", then the values with commas, so { mode:
                // "slow read" } gives "mode=slow read". A null or empty dictionary gives an empty
                // string.
                var data = activitySpecific == null || activitySpecific.Count == 0 ? "" : string.Join(",", activitySpecific.Keys) + "=" + string.Join(",", activitySpecific.Values);
                Loads.Add(activity + "/" + dataSet + "/" + data);
            }
        }

        private static (ActivityLaunchingUrlParser, RecordingLoader) Parser(string engineAddress)
        {
            var preferences = new UnityPreferences();
            preferences.SetString("EngineAddress", engineAddress);
            preferences.SetString("CloudSiteCode", "");
            var loader = new RecordingLoader();
            return (new ActivityLaunchingUrlParser(new ActivitySpecificDataBuilder(), new NoopLogger(), loader, preferences), loader);
        }

        [Fact]
        public void QueryAndFragmentLinksLoadTheirActivityAndARepeatedLinkIsDropped()
        {
            var (parser, loader) = Parser("127.0.0.1");
            Persistent.NextActivity = null;

            parser.HandleUrl("http://localhost/?engineaddress=127.0.0.1&activity=MatchItUp&dataset=1");
            parser.HandleUrl("http://localhost/#WordVideos/3?mode=slow%20read");
            parser.HandleUrl("http://localhost/#activitymenu");
            // Not a whole dataset: the link has no activity to load.
            parser.HandleUrl("http://localhost/#WordVideos/x");
            // A query pair without '=': the link is dropped.
            parser.HandleUrl("http://localhost/#WordVideos/3?mode");
            parser.HandleUrl("http://localhost/?page=studentLogin");
            // Six links give four loads. The query link gives MatchItUp/1, the fragment gives
            // WordVideos/3 with %20 decoded to a space, #activitymenu gives ActivityMenu/0 and
            // page=studentLogin gives Initial/0, while the two malformed fragments add nothing.
            Assert.Equal(new[] { "MatchItUp/1/", "WordVideos/3/mode=slow read", "ActivityMenu/0/", "Initial/0/" }, loader.Loads);

            // The activity the stored state already names is not loaded again.
            Persistent.NextActivity = "MatchItUp";
            Persistent.DataSet = 1;
            Persistent.ActivitySpecific = new Dictionary<string, string>();
            parser.HandleUrl("http://localhost/?activity=MatchItUp&dataset=1");
            Assert.Equal(4, loader.Loads.Count);
            // Set back to null so that later tests in the collection do not see MatchItUp as
            // already running.
            Persistent.NextActivity = null;
        }

        [Fact]
        public void LinksWaitForAnEngineOrSiteAndEmptyLinksAreRefused()
        {
            var (parser, loader) = Parser("");
            // With no engine address or site code, the link loads nothing.
            parser.HandleUrl("http://localhost/?activity=MatchItUp&dataset=1");
            Assert.Empty(loader.Loads);
            Assert.Throws<ArgumentException>(() => parser.HandleUrl(""));
        }
    }
}
