/*
 * Runs a sequence automation test as a three-state activity. State 1 waits, then ends the run when
 * the activity data has Test set to "end", or moves on to state 2. State 2 records the start time
 * and builds a default script if none was supplied. It then picks the server and test mode from
 * the script, points the preferences at that server after saving the old engine address and cloud
 * site code, and hands off to Test_Initial. State 100 restores those saved preferences, checks the
 * run against the script's expected duration, posts the result and returns to
 * AutomationClientMenu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Imagine.Activities.AutomationClientMenu;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Data;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Utils.Processor;
using UnityEngine;

namespace Imagine.Activities.Test_Sequence
{
    [ProductFeature(Product.GameOn)]
    [AutomationActivityTest]
    public class Test_Sequence : Activity
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private readonly IDateTime _dateTime;
        private readonly IPreferences _preferences;
        private readonly IServerCommunication _serverCommunication;
        private readonly IActivityLoader _activityLoader;
        /// <summary>
        /// Static, so the value saved in state 2 is still there when a later instance runs state
        /// 100; null means nothing is saved, and state 100 sets it back to null after restoring it.
        /// </summary>
        private static string _previousCloudSiteCode;

        public Test_Sequence(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IPreferences preferences, IServerCommunication serverCommunication, IActivityLoader activityLoader)
            : base(dependencies)
        {
            this._automation = auto;
            _logger = dependencies.Logger;
            _activityLoader = activityLoader;
            this._preferences = preferences;
            this._serverCommunication = serverCommunication;
            this._dateTime = dateTime;
            this._automation.SetupAutomation(this);
        }

        [State(1)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        StateManager.WaitFor(Delay(100));
                    }
                    break;
                case 1:
                    {
                        // The null check comes first because ActivitySpecific may be absent. Only
                        // the exact, case-sensitive value "end" jumps straight to the cleanup in
                        // state 100; any other value or a missing key starts a new run in state 2.
                        if (ActivitySpecific != null && ActivitySpecific.ContainsKey("Test") && ActivitySpecific["Test"] == "end")
                        {
                            StateManager.GoToState(100);
                        }
                        else
                        {
                            StateManager.GoToNextState();
                        }
                    }
                    break;
                default:
                    {
                        StateManager.RepeatInteraction();
                    }
                    break;
            }
        }

        [State(2)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // The start time is read back in state 100 to compute the run length in
                        // minutes.
                        _automation.TestStarted = _dateTime.Now;
                        _automation.TestType = TestTypes.Sequence;

                        _logger.Info("Getting CloudSiteCode");
                        // Decided from the preference as it stands before this state overwrites
                        // it, so it also chooses below whether the server is written to
                        // CloudSiteCode or to EngineAddress.
                        var useCloud = !string.IsNullOrEmpty(_preferences.GetString("CloudSiteCode"));
                        // check if Script is defined if not create one
                        if (_automation.Script == null)
                        {
                            // With no script supplied, a watchdog script is built: engine from the
                            // cloud site code when one is set, otherwise a fixed default, a user
                            // name from the machine name, and Automation mode; the menu's
                            // Manualmode is also switched on.
                            _automation.Script = new Dictionary<string, object>();
                            if (useCloud)
                            {
                                _logger.Info("Setting CloudSiteCode to engine");
                                _automation.Script["engine"] = _preferences.GetString("CloudSiteCode");
                            }
                            // define the engine again in case the cloud designator is missing
                            if (!_automation.Script.ContainsKey("engine") || string.IsNullOrEmpty(_automation.Script["engine"].ToString()))
                            {
                                {
                                    _automation.Script["engine"] = "SEQTEST@Site";
                                }
                            }
                            _logger.Info("Setting username and password");
                            // Spaces in the machine name become underscores, e.g. a machine named
                            // "Lab PC 3" gives "AutoTester_Lab_PC_3".
                            _automation.Script["username"] = "AutoTester_" + _automation.MachineName.Replace(' ', '_');
                            _automation.Script["password"] = "<watchdog-password>";
                            _logger.Info("No Script defined.  Running test in WatchDog mode");
                            AutomationClientMenu.AutomationClientMenu.Manualmode = true;
                            _automation.Script["mode"] = TestModes.Automation.ToString();
                        }

                        var server = string.Empty;
                        // An explicit "server" entry wins over "engine"; with neither, server
                        // stays empty and the preferences are left unchanged below.
                        if (_automation.Script.ContainsKey("server"))
                        {
                            server = _automation.Script["server"].ToString();
                        }
                        else if (_automation.Script.ContainsKey("engine"))
                        {
                            server = _automation.Script["engine"].ToString();
                        }

                        if (_automation.Script.ContainsKey("mode"))
                        {
                            _logger.Info(string.Format("Setting testMode to {0} from script", _automation.Script["mode"]));
                            // Parsing ignores case, so "gui" and "GUI" give the same mode;
                            // Enum.Parse throws for a name that is not a TestModes member.
                            _automation.SequenceTestMode = new[] { (TestModes)Enum.Parse(typeof(TestModes), _automation.Script["mode"].ToString(), true) };
                        }
                        else
                        {
                            _logger.Info(string.Format("TestMode not set in script defaulting to {0}", TestModes.GUI));
                            _automation.SequenceTestMode = new[] { TestModes.GUI };
                        }

                        // Try and log in the server listed in the script file.
                        if (!string.IsNullOrEmpty(server))
                        {
                            // store the existing engine location any which way.
                            _automation.PreviousEngine = _preferences.GetString("EngineAddress");
                            // Both values are saved before being overwritten so state 100 can put
                            // them back.
                            _previousCloudSiteCode = _preferences.GetString("CloudSiteCode");
                            _logger.Info(string.Format("Removing logged in user"));
                            _preferences.SetString("LoggedInUser", "");
                            _logger.Info(string.Format("Setting server to {0}", server));

                            if (useCloud)
                            {
                                // Only one of the two preferences holds the server; the other is
                                // blanked so the client is not left with both an engine address
                                // and a cloud site code.
                                _preferences.SetString("EngineAddress", string.Empty);
                                _preferences.SetString("CloudSiteCode", server);
                            }
                            else
                            {
                                _preferences.SetString("EngineAddress", server);
                                _preferences.SetString("CloudSiteCode", string.Empty);
                            }
                        }

                        // Hands control to Test_Initial at state 0 with the current automation
                        // data.
                        LetsGo("Test_Initial", 0, _automation.GetAutomationData());
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                    }
                    break;
            }
        }

        [State(100)]
        public void State100()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // Switches the test type back from the Sequence type set in state 2.
                        _automation.TestType = TestTypes.Activity;
                        _serverCommunication.TerminateSession(SessionEndingStatus.ApplicationExit);
                        // The engine address and the CloudSiteCode stored in state 2 are both
                        // restored here.
                        if (!string.IsNullOrEmpty(_automation.PreviousEngine) || _previousCloudSiteCode != null)
                        {
                            _logger.Info(string.Format("Reseting server to {0}", _automation.PreviousEngine));
                            _preferences.SetString("EngineAddress", _automation.PreviousEngine ?? string.Empty);
                            _preferences.SetString("CloudSiteCode", _previousCloudSiteCode ?? string.Empty);
                            _automation.PreviousEngine = string.Empty;
                            _previousCloudSiteCode = null;
                        }

                        var testDuration = (_dateTime.Now - _automation.TestStarted).TotalMinutes;
                        _logger.Info(string.Format("Ending Sequence Test: {0} minutes", testDuration));
                        if (_automation.Script != null && _automation.Script.ContainsKey("duration"))
                        {
                            var expectedTestDuration = 0d;
                            if (double.TryParse(_automation.Script["duration"].ToString(), out expectedTestDuration))
                            {
                                // A run fails only when it is more than one minute shorter than
                                // expected; longer runs pass. E.g. with an expected 30, 28.5
                                // minutes fails (28.5 < 29) and 29.5 passes. A duration that does
                                // not parse skips the check.
                                if (testDuration < expectedTestDuration - 1)
                                {
                                    _logger.Error(string.Format("The expected session duration was shorter then the actual test run.  {0} < {1}", testDuration, expectedTestDuration));
                                    _automation.TestPassed = false;
                                }
                                else
                                {
                                    _logger.Info(string.Format("The expected session duration was within expected session length:  {0} ~ {1}", testDuration, expectedTestDuration));
                                }
                            }
                        }

                        // Each history entry is logged with its index before the history is
                        // emptied for the next test.
                        for (var i = 0; i < _automation.GetHistory.Count; i++)
                        {
                            _logger.Info(string.Format("{1} - Test History: {0}", _automation.GetHistory[i], i));
                        }

                        _automation.GetHistory.Clear();

                        // reset the activity specific data  Required because Sequence test is wiping script variables.
                        var scriptData = new List<string>();
                        // Keys containing "script" in any letter case are gathered first and
                        // removed in a second loop, so the collection is not changed while it is
                        // being enumerated.
                        foreach (KeyValuePair<string, string> pair in ActivitySpecific)
                        {
                            if (pair.Key.ToLower().Contains("script"))
                            {
                                scriptData.Add(pair.Key);
                            }
                        }

                        foreach (string i in scriptData)
                        {
                            ActivitySpecific.Remove(i);
                        }

                        // Because the new dictionary is not null, a later state 2 skips the
                        // watchdog defaults, finds no server or mode, leaves the preferences
                        // unchanged and runs in GUI mode.
                        _automation.Script = new Dictionary<string, object>(); // reset script to blank so hard click does not use sequence script for GUI Test run on existing client engine.
                        _automation.PostFinalResult(_automation.TestPassed);
                        break;
                    }
                case 1:
                    {
                        // Wait until all the previous Test outputs from the http posts have finished
                        if (_automation.IsHTTPProcessing)
                        {
                            StateManager.RepeatInteraction();
                            return;
                        }
                    }
                    break;
                case 2:
                    {
                        var actData = _automation.GetAutomationData();
                        // Records this run for the menu, e.g. DataSet "A" that passed gives
                        // "Test_Sequence,A Passed". An existing entry is overwritten rather than
                        // added a second time.
                        if (actData.ContainsKey("previous"))
                        {
                            actData["previous"] = string.Format("Test_Sequence,{0} {1}", DataSet, (_automation.TestPassed ? "Passed" : "Failed"));
                        }
                        else
                        {
                            actData.Add("previous", string.Format("Test_Sequence,{0} {1}", DataSet, (_automation.TestPassed ? "Passed" : "Failed")));
                        }

                        _activityLoader.GetNextActivity("AutomationClientMenu", 0, actData);
                    }
                    break;
            }
        }

        /// <summary>
        /// Both overrides route to the automation's LetsGo, so the skip type passed in has no
        /// effect.
        /// </summary>
        public override void LetsGo()
        {
            LetsGo(null);
        }

        public override void LetsGo(SkipType? skippedType)
        {
            _automation.LetsGo(this);
        }
    }
}
