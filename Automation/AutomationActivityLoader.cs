/*
 * Rewrites activity requests before they reach the base ActivityLoader so that automated tests
 * control navigation. GetNextActivity first merges Automation.PersistentAutomationData into the
 * activity-specific dictionary. It then reads the test type, start time and view duration from
 * "auto-" and "script" entries. Depending on the test type it remaps names to their "Test_"
 * counterparts. A request with no test type goes to "AutomationClientMenu" unless its name
 * contains "ActivityMenu". SetupTestLanguage then uses the activity type's AutomationModeAttribute
 * data to write the "MenuModeStudentL1" preference, and only after that does the base call run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities;
using Imagine.Activities.Framework;
using QuaviTix.Extensions;
using Imagine.Framework;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Enum;
using Imagine.Interface.Primitives;
using Imagine.Services.RequestsAndResponses;
using Imagine.Interface.Static;
using System.Reflection;

namespace Imagine.Automation
{
    public class AutomationActivityLoader : ActivityLoader
    {
        /// <summary>
        /// Supplies the default test start time when no "auto-teststarted" entry exists.
        /// </summary>
        private IDateTime _dateTime;
        /// <summary>
        /// Kept so that SetupTestLanguage can write the "MenuModeStudentL1" preference.
        /// </summary>
        private IPreferences _preferences;

        public AutomationActivityLoader(IPreferences preferences, IApplication application, OverlayScreen overlayScreen, IDateTime datetime, AuthenticationManager authenticationManager)
            : base(preferences, application, overlayScreen, authenticationManager)
        {
            _dateTime = datetime;
            _preferences = preferences;
        }

        public override void GetNextActivity(string activity, int dataSet, Dictionary<string, string> activitySpecific = null, Guid? reviewableActivityNode = null, int? timesThrough = null)
        {
            var testType = TestTypes.None;
            var endTheTest = false;
            if (Automation.PersistentAutomationData != null)
            {
                if (activitySpecific == null)
                {
                    // The persistent dictionary object itself becomes activitySpecific, so any
                    // later Add here also changes Automation.PersistentAutomationData.
                    activitySpecific = Automation.PersistentAutomationData;
                }
                else
                {
                    foreach (var kvp in Automation.PersistentAutomationData)
                    {
                        // A persistent value overwrites a caller entry that has the same key.
                        activitySpecific[kvp.Key] = kvp.Value;
                    }
                }

                endTheTest = Automation.EndTheTest;
            }

            var testStart = _dateTime.Now;
            var secondsPerView = 60;
            // Parsing only happens when the exact key "auto-testtype" is present, even though the
            // switch below compares lower-cased keys.
            if (activitySpecific != null && activitySpecific.ContainsKey("auto-testtype"))
            {
                // test wrapper request
                foreach (var kvp in activitySpecific)
                {
                    switch (kvp.Key.ToLower())
                    {
                        case "auto-testtype":
                            // Enum.Parse throws on a name that is not a TestTypes member, and a
                            // comma-separated list combines values.
                            testType = (TestTypes)Enum.Parse(typeof(TestTypes), kvp.Value);
                            break;
                        case "auto-teststarted":
                            // DateTime.Parse throws if the stored text is not a date.
                            testStart = DateTime.Parse(activitySpecific["auto-teststarted"]);
                            break;
                        default:
                            if (kvp.Key.Contains("script"))
                            {
                                // A value such as "duration=30" splits into "duration" and "30",
                                // which sets secondsPerView to 30. A value without '=' is ignored.
                                var vars = kvp.Value.Split('=');
                                if (vars.Length > 1)
                                {
                                    if (vars[0] == "duration" ||
                                        vars[0] == "length")
                                    {
                                        secondsPerView = Int32.Parse(vars[1]);
                                    }
                                }
                            }
                            break;
                    }
                }
            }

            // redirect to activity IDs that are the same as Activity Names
            if (activity.Contains("DecodableBooks") && !activity.Contains("__"))
            {
                // A bare DecodableBooks name, one without a "__" section, defaults to the
                // listen-to-story test. A "Mode" entry can pick another test, and an unknown mode
                // keeps the default.
                activity = "Test_DecodableBooks__ListenToStory";
                if (activitySpecific != null && activitySpecific.ContainsKey("Mode"))
                {
                    switch (activitySpecific["Mode"])
                    {
                        case "ReadStory":
                            activity = "Test_DecodableBooks__ReadOnYourOwn";
                            break;

                        case "FindWord":
                            activity = "Test_DecodableBooks__FindAWord";
                            break;
                            
                        case "Record":
                            activity = "Test_DecodableBooks__Record";
                            break;
                    }
                }
            }

            // Activity Range Test
            if ((testType & TestTypes.ActivityRange) == TestTypes.ActivityRange)
            {
                // Clearing PersistentAutomationData here stops later requests from inheriting test
                // data while the client returns to its menu.
                if (endTheTest)
                {
                    Automation.PersistentAutomationData = null;
                    activity = "AutomationClientMenu";
                }

                // remap this activity to the test for that activity
                if (!activity.StartsWith("Test_") && !activity.Equals("AutomationClientMenu"))
                {
                    activity = string.Format("Test_{0}", activity);
                }

                if (activity != "AutomationClientMenu" && activity != "Test_Initial")
                {
                    // the activity I expect to get
                    var expectedActivity = string.Empty;
                    var expectedDataset = string.Empty;
                    // activitySpecific cannot be null here, because testType is only set when the
                    // dictionary held "auto-testtype".
                    foreach (var kvp in activitySpecific)
                    {
                        // The expectations are carried in values, not keys. For example, the value
                        // "ExpectedActivity=Test_Foo" yields "Test_Foo".
                        if (kvp.Value.StartsWith("ExpectedActivity=")) expectedActivity = kvp.Value.Substring("ExpectedActivity=".Length);
                        if (kvp.Value.StartsWith("ExpectedDataset=")) expectedDataset = kvp.Value.Substring("ExpectedDataset=".Length);
                    }

                    // make sure that the request for the new actitity matches the 
                    // one that was sent to the server - otherwise end the test.
                    if (!expectedActivity.StartsWith(activity) ||
                        dataSet.ToString() != expectedDataset)
                    {
                        // Dictionary.Add throws if "Test" or "FailureError" is already present.
                        activitySpecific.Add("Test", "end");
                        activitySpecific.Add("FailureError",string.Format("{0} != {1} or {2} != {3}", activity, expectedActivity, dataSet, expectedDataset));
                    }
                }
            }

            // Sequence Test, Script Test
            if ((testType & TestTypes.StudentSequence) == TestTypes.StudentSequence ||
                (testType & TestTypes.Script) == TestTypes.Script)
            {
                // get the sequence for the specified student
                if (activity.Equals("ActivityMenu") || activity.Equals("Login") || activity.Equals("Initial"))
                {
                    // Reaching the menu, login or initial screen during a sequence or script test
                    // ends it by routing to Test_Sequence with dataset 0 and Test set to "end".
                    if (activitySpecific == null) activitySpecific = new Dictionary<string, string>();
                    if (!activitySpecific.ContainsKey("Test")) activitySpecific.Add("Test", "end");
                    else activitySpecific["Test"] = "end";
                    activity = "Test_Sequence";
                    dataSet = 0;
                }

                // remap this activity to the test for that activity
                if (!activity.StartsWith("Test_") && !activity.Equals("AutomationClientMenu"))
                {
                    activity = string.Format("Test_{0}", activity);
                }
            }

            // The remapping above turns "ActivityMenu" into "Test_ActivityMenu", and this line
            // sends it to the automation menu instead.
            if (activity.Equals("Test_ActivityMenu"))
            {
                activity = "AutomationClientMenu";
            }

            // make sure that automation test mode is enabled, otherwise send the user back to the Client Menu
            if (testType == TestTypes.None &&
                !activity.Contains("ActivityMenu"))
            {
                // With no test type, only names containing "ActivityMenu" pass through unchanged.
                // Everything else goes back to the client menu with dataset 0.
                activity = "AutomationClientMenu";
                dataSet = 0;
            }

            SetupTestLanguage(activity, dataSet, activitySpecific);
            base.GetNextActivity(activity, dataSet, activitySpecific, reviewableActivityNode, timesThrough);
        }

        /// <summary>
        /// Finds the activity class from its name and returns without changing preferences when the
        /// name is empty or has no mapped type.
        /// </summary>
        private void SetupTestLanguage(string activityName, int dataset, Dictionary<string, string> activitySpecific)
        {
            if(string.IsNullOrEmpty(activityName))
                return;

            var activityType = ActivityNameMap.GetActivityTypeFromName(activityName);

            if (activityType == null)
            {
                return;
            }

            var supportedModes = new List<TestModes>();
            // Passing false for inherit reads only the attributes declared on the activity type
            // itself.
            var attributes = activityType.GetCustomAttributes(typeof(AutomationModeAttribute), false).Cast<AutomationModeAttribute>();

            // The sequence is materialized once, reusing it if it is already an array, because it
            // is enumerated several times below.
            var automationModeAttributes = attributes as AutomationModeAttribute[] ?? attributes.ToArray();
            if(automationModeAttributes.Any())
            {
                foreach (var attribute in automationModeAttributes)
                {
                    // A null Datasets list means the attribute applies to every dataset.
                    if (attribute.Datasets == null || attribute.Datasets.Contains(dataset))
                    {
                        supportedModes.Add(attribute.TestMode);                        
                    }
                }
            }
            supportedModes.Sort();

            // if we found none, add the None value to get the menu mode set
            if (supportedModes.Count == 0)
            {
                supportedModes.Add(default(TestModes));
            }


            var testMode = default(TestModes);
            // A missing "Test" entry, or the value "end", leaves the default mode. Any other value
            // must be a TestModes name or Enum.Parse throws.
            if(activitySpecific != null && activitySpecific.ContainsKey("Test") && !activitySpecific["Test"].Equals("end"))
            {
                testMode = (TestModes)Enum.Parse(typeof(TestModes), activitySpecific["Test"]);
            }

            if(automationModeAttributes.Any())
            {
                // This loops over the attributes that apply to the dataset, and the
                // first one with a matching mode wins; without a match the preference stays
                // unchanged.
                foreach (var supportedMode in automationModeAttributes)
                {
                    if (supportedMode.TestMode == testMode &&
                        (supportedMode.Datasets == null || supportedMode.Datasets.Contains(dataset)))
                    {
                        _preferences.SetString("MenuModeStudentL1", supportedMode.Language.ToString());
                        break;
                    }
                }
            }
            else
            {
                // Without attributes, the language comes from the "ProductFeature" preference. A
                // product named "Spanish" selects Spanish, and every other value selects English.
                var product = new Product();
                _preferences.GetString("ProductFeature").ToEnum(out product);
                if (product.ToString() == "Spanish")
                {
                    _preferences.SetString("MenuModeStudentL1", QuaviTix.Language.Spanish.ToString());
                }
                else
                {
                    _preferences.SetString("MenuModeStudentL1", QuaviTix.Language.English.ToString());
                }
            }
        }
    }
}
