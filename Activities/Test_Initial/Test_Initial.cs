/*
 * Drives the login activity's engine-authentication and login screens from an automation script,
 * stepping a small state machine kept in _automation.State on each frame. The state methods hide
 * the base ones with new. Each one first lets the base screen run, logging any exception it throws
 * as a product error, and then acts on the interaction captured before that call. Steps 98 to 103
 * fill a text field: click it, type the scripted value, check it a second later and retry, then
 * press a button. The failure and end steps switch to Test_Sequence with Test set to end, except a
 * username that never types correctly, which leaves through LetsGo. The shared _started,
 * _retryCount and _currentInteraction fields carry timing and retries from one frame to the next.
 */
namespace Imagine.Activities.Test_Initial
{
    using Imagine;
    using Imagine.Activities.Initial;
    using Imagine.Automation;
    using QuaviTix;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Primitives;
    using Imagine.Interface.Sprites;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Enum.Automation;

    /// <summary>
    /// Subclass of the login activity that is picked up as an automation test through the
    /// attribute; besides the base dependencies it takes an IAutomation that holds the script and
    /// the step counter.
    /// </summary>
    [AutomationActivityTest]
    public class Test_Initial : Imagine.Activities.Initial.Initial
    {
        /// <summary>
        /// Holds the script, test-type flags, controller, result and step counter; both scripted
        /// screens read and write its State on every frame.
        /// </summary>
        private IAutomation _automation;
        private ILogger _logger;
        private IDateTime _dateTime;
        /// <summary>
        /// Counts retypes of the field being filled. It is reset at step 98 and again at step 103
        /// before the password, but not when a retry jumps back to step 99.
        /// </summary>
        private int _retryCount;
        /// <summary>
        /// Start time of the current wait. It holds default(DateTime) until first set, so the first
        /// one-second wait at step 99 is already over when reached.
        /// </summary>
        private DateTime _started;
        /// <summary>
        /// Reads and writes the automation's EndTest flag instead of storing a value of its own.
        /// </summary>
        private bool _letsGo { get { return _automation.EndTest; } set { _automation.EndTest = value; } }
        /// <summary>
        /// Captured before the base screen runs, so the switch acts on the interaction in effect at
        /// the start of the frame even if the base call moves it on.
        /// </summary>
        private int _currentInteraction = -1;

        public Test_Initial(ActivityDependencies dependencies, Imagine.Activities.Framework.AuthenticationManager authenticationManager, IPreGameAction downloadMediaAction, IApplication application, IPreferences preferences, Imagine.Framework.IServerLogin serverLogin, IResourceLoader resourceLoader, IDateTime dateTime, ITeacherSessionData teacherSessionData, ILogger log, ISingleSignOnDetails singleSignOnDetails, ISingleSignOnLoginDetails singleSignOnLoginDetails, IAutomation automation, ISettingsProcessor settingsProcessor, IDemoAuthorization demoAuthorization, Imagine.Interface.Media.IMediaServerChooser mediaServerChooser, ISessionData sessionData) : base(dependencies, authenticationManager, downloadMediaAction, application, preferences, serverLogin, resourceLoader, dateTime, teacherSessionData, log, singleSignOnDetails, singleSignOnLoginDetails, settingsProcessor, demoAuthorization, mediaServerChooser, sessionData)
        {
            _automation = automation;
            _logger = dependencies.Logger;
            // Registers this activity with the automation before the step counter is set.
            _automation.SetupAutomation(this, false);
            // Step 0 is where LoginScreen decides between the scripted typing path at 98 and
            // simply advancing.
            _automation.State = 0;
            _dateTime = dateTime;
        }

        [State(1)]
        public new void Intro()
        {
            // No scripted input in this state; EmptyAutomationState wraps the base intro with the
            // current state and interaction.
            _automation.EmptyAutomationState(() => { base.Intro(); }, StateManager.State, StateManager.Interaction);
        }


        [State(2)]
        public new void EngineAuthenticationScreen()
        {
            // When the automation asks to end the activity, leave at once without running the base
            // screen or any step.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            // The outer catch reports faults in this script. The inner one catches faults from the
            // base screen, so the script steps still run on that frame.
            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.EngineAuthenticationScreen();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                // Only interaction 4 is scripted; on any other interaction only the base screen
                // runs.
                switch (_currentInteraction)
                {
                    case 4:
                        switch (_automation.State)
                        {
                            // -1 marks a click in flight. This frame releases the mouse button,
                            // calls PreviousState and then adds one to the step.
                            case -1:
                                _automation.Controller.ReleaseMouseButton(0, false);
                                _automation.PreviousState();
                                _automation.State += 1;
                                break;
                            case 4:
                                // Sequence runs take the typing path with the address already in
                                // the script. Student runs first set the address to the fixed
                                // automation value and then take the same path. Any other run just
                                // advances the step.
                                if (0 != (_automation.TestType & TestTypes.Sequence))
                                {
                                    _automation.State = 98;
                                    break;
                                }
                                else
                                {
                                    if (0 != (_automation.TestType & TestTypes.Student))
                                    {
                                        _automation.Script["engineAddress"] = "automation@Test";
                                        _automation.State = 98;

                                        break;
                                    }
                                }

                                _automation.State += 1;
                                break;

                            case 98:
                                // Starts a fresh round of retries for the engine address field.
                                _retryCount = 0;
                                _automation.State += 1;
                                break;
                            case 99:
                                // Waits until a second has passed since _started. A retry from
                                // step 102 resets _started, so each retry pauses a full second
                                // before clicking again.
                                if ((_dateTime.Now - _started).TotalMilliseconds < 1000)
                                {
                                    break;
                                }
                                _automation.State += 1;
                                break;
                            case 100:
                                // Click on the engine address field
                                _automation.Controller.ClickOnSprite(test_EngineTextInput, true, 0, 0, 0, 10, null);
                                // -1 sends the next frame to the release case above.
                                _automation.State = -1;
                                break;
                            case 101:
                                // A missing script or missing key fails the test and switches to
                                // Test_Sequence; the step still advances and the timer restarts
                                // below.
                                if (_automation.Script != null && _automation.Script.ContainsKey("engineAddress"))
                                {
                                    _logger.Info(string.Format("Typing engine address: {0}", _automation.Script["engineAddress"]));
                                    _automation.Controller.SendString(_automation.Script["engineAddress"].ToString(), Imagine.Interface.Enum.Automation.KeyboardEvent.Changed);
                                }
                                else
                                {
                                    _logger.Error("No Address - FAIL");
                                    _automation.TestPassed = false;

                                    // The Test key is overwritten or added, so it reads end either
                                    // way before the data goes to Test_Sequence as activity data.
                                    Dictionary<String, String> automationData = _automation.GetAutomationData();
                                    if (automationData.ContainsKey("Test"))
                                    {
                                        automationData["Test"] = "end";
                                    }
                                    else
                                    {
                                        automationData.Add("Test", "end");
                                    }

                                    LetsGo("Test_Sequence", dataset: 0, activitySpecific: automationData);
                                }
                                _automation.State += 1;
                                // Starts the one-second wait that step 102 checks before reading
                                // the field.
                                _started = _dateTime.Now;
                                break;
                            case 102:
                                // Stays on step 102 for the full second. After that, step 103 is
                                // reached when the text matches or 11 retries have been used.
                                if (
                                  (_dateTime.Now - _started).TotalMilliseconds < 1000
                                 )
                                {
                                    break;
                                }
                                // The cast throws if the script value is not a string, and the
                                // outer catch then logs it as a script error.
                                if (
                                  String.Equals(test_EngineTextInput.Text, (string)_automation.Script["engineAddress"])
                                  || _retryCount >= 11
                                 )
                                {
                                    _automation.State += 1;
                                    _started = _dateTime.Now;
                                    break;
                                }
                                // Going back to 99 rather than 98 keeps the count. Example: the
                                // first typing fails and _retryCount becomes 1; after the eleventh
                                // failed retry it is 11, and the next check moves to 103 whatever
                                // the field holds.
                                _automation.State = 99; //Lets try again
                                ++_retryCount;
                                _logger.Info(String.Format("Engine address Field did not type in correctly ({0} != {1}).. Retrying",
                                  test_EngineTextInput.Text, _automation.Script["engineAddress"]));

                                // Clears the field so the retyped address is not added to the
                                // wrong text already in it.
                                test_EngineTextInput.SetText("");
                                _started = _dateTime.Now;

                                break;
                            case 103:
                                // Wait before clicking the connect button
                                if ((_dateTime.Now - _started).TotalMilliseconds < 1000)
                                {
                                    break;
                                }
                                // Clicks connect and again uses -1 so that the next frame releases
                                // the button.
                                _automation.Controller.ClickOnSprite(test_ConnectButton, true, 0, 0, 0, 10, null);
                                _automation.State = -1;
                                break;
                            case 106:
                                // Waits up to 30 seconds, but stops as soon as any error text
                                // appears.
                                if ((_dateTime.Now - _started).TotalMilliseconds < 30000 && string.IsNullOrEmpty(test_ErrorText.GetText()))
                                {
                                    break;
                                }

                                if (string.IsNullOrEmpty(test_ErrorText.GetText()))
                                {
                                    _logger.Error("30 seconds passed since engine authentication attempt.  It didn't happen so failing test.");
                                }
                                else
                                {
                                    _logger.Error("Unable to authenticate with server");
                                    _logger.Error(test_ErrorText.GetText());
                                }

                                // Both branches mark the run as failed; this step has no success
                                // outcome.
                                _automation.Passed = false;
                                _automation.State += 1;
                                break;
                            case 107:
                                // End Test
                                _automation.State += 1;
                                break;
                            case 108:
                                // The step is not advanced here, so this hand-over repeats on each
                                // frame for as long as the interaction stays active.
                                Dictionary<String, String> data = _automation.GetAutomationData();
                                if (data.ContainsKey("Test"))
                                {
                                    data["Test"] = "end";
                                }
                                else
                                {
                                    data.Add("Test", "end");
                                }
                                LetsGo("Test_Sequence", dataset: 0, activitySpecific: data);
                                break;
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                // Script faults, such as an invalid cast at step 102, are logged instead of
                // escaping the state method.
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }


        [State(3)]
        public new void CacheMedia()
        {
            _automation.EmptyAutomationState(() => { base.CacheMedia(); }, StateManager.State, StateManager.Interaction);
        }


        [State(4)]
        public new void RequestMicrophonePermission()
        {
            _automation.EmptyAutomationState(() => { base.RequestMicrophonePermission(); }, StateManager.State, StateManager.Interaction);
        }


        /// <summary>
        /// Same pattern as the engine screen for interaction 6: type a username, then a password,
        /// then click login. A username that never types correctly fails through steps 110 and 111
        /// instead of moving on.
        /// </summary>
        [State(5)]
        public new void LoginScreen()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.LoginScreen();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 6:
                        switch (_automation.State)
                        {
                            // Step 109 is an idle step where nothing happens.
                            case 109:
                                break;
                            case -1:
                                _automation.Controller.ReleaseMouseButton(0, false);
                                _automation.PreviousState();
                                _automation.State += 1;
                                break;

                            case 0:
                                // Sequence and student runs type the credentials from the script;
                                // any other run just advances the step.
                                if (0 != (_automation.TestType & TestTypes.Sequence) || 0 != (_automation.TestType & TestTypes.Student))
                                {
                                    _automation.State = 98;
                                    break;
                                }
                                _automation.State += 1;
                                break;

                            case 98:
                                _retryCount = 0;
                                _automation.State += 1;
                                break;
                            case 99:
                                if ((_dateTime.Now - _started).TotalMilliseconds < 1000)
                                {
                                    break;
                                }
                                _automation.State += 1;
                                break;

                            case 100:
                                // Click on Username
                                _automation.Controller.ClickOnSprite(test_UsernameTextInput.ParentSprite, true, 0, 0, 0, 10, null);
                                _automation.State = -1;
                                break;
                            case 101:
                                if (_automation.Script != null && _automation.Script.ContainsKey("username"))
                                {
                                    _logger.Info(String.Format("Typing username: {0}", _automation.Script["username"]));
                                    // SendString is given the Changed keyboard event, the same as
                                    // for the engine address and the password.
                                    _automation.Controller.SendString(_automation.Script["username"].ToString(), Imagine.Interface.Enum.Automation.KeyboardEvent.Changed);
                                }
                                else
                                {
                                    _logger.Error("No Username - FAIL");
                                    _automation.TestPassed = false;

                                    Dictionary<String, String> automationData = _automation.GetAutomationData();
                                    if (automationData.ContainsKey("Test"))
                                    {
                                        automationData["Test"] = "end";
                                    }
                                    else
                                    {
                                        automationData.Add("Test", "end");
                                    }

                                    LetsGo("Test_Sequence", dataset: 0, activitySpecific: automationData);
                                }
                                _automation.State += 1;
                                _started = _dateTime.Now;
                                break;
                            case 102:
                                if (
                                  (_dateTime.Now - _started).TotalMilliseconds < 1000
                                 )
                                {
                                    break;
                                }
                                // Unlike the engine screen, running out of retries fails the test.
                                // Example: a mismatch with _retryCount from 0 to 10 sends the step
                                // back to 99; with _retryCount at 11 the step jumps to 110.
                                if (!String.Equals(test_UsernameTextInput.Text, (string)_automation.Script["username"]))
                                {
                                    if (_retryCount < 11)
                                    {
                                        _automation.State = 99; //Lets try again
                                        _retryCount++;
                                        _logger.Info(String.Format("Username Field did not type in correctly ({0} != {1}).. Retrying", test_UsernameTextInput.Text, _automation.Script["username"]));

                                        test_UsernameTextInput.SetText("");
                                        _started = _dateTime.Now;
                                        break;
                                    }

                                    _automation.State = 110; // Fail Test!
                                    break;
                                }

                                // On a match the password field is clicked at once, and _started
                                // is reset so that the one-second wait at step 103 counts from
                                // this click.
                                _automation.Controller.ClickOnSprite(test_PasswordTextInput.ParentSprite, true, 0, 0, 0, 10, null);
                                _automation.State = -1;
                                _started = _dateTime.Now;
                                break;
                            case 103:
                                if ((_dateTime.Now - _started).TotalMilliseconds < 1000)
                                {
                                    break;
                                }

                                // Password retries get their own count, starting from zero.
                                _automation.State = 104; // Try to type the password
                                _retryCount = 0; //Lets start at Zero
                                break;
                            case 104:
                                // Only a 100 ms pause. When step 105 sends a retry back here,
                                // _started is already at least a second old, so the retype happens
                                // on the next frame.
                                if ((_dateTime.Now - _started).TotalMilliseconds < 100)
                                {
                                    break;
                                }

                                // With no password key nothing is typed, but the step still
                                // advances and login is clicked at 105.
                                if (_automation.Script.ContainsKey("password"))
                                {
                                    _logger.Info("Typing Password");
                                    _automation.Controller.SendString(_automation.Script["password"].ToString(), Imagine.Interface.Enum.Automation.KeyboardEvent.Changed);
                                    _started = _dateTime.Now;
                                }
                                else
                                {
                                    _logger.Info(String.Format("No Password"));
                                }

                                _automation.State += 1;
                                _started = _dateTime.Now;
                                break;
                            case 105:
                                // ensure the Password is correct
                                if ((_dateTime.Now - _started).TotalMilliseconds < 1000)
                                {
                                    break;
                                }

                                // Retries only while a password is scripted, the field differs
                                // from it and fewer than 11 retries have been used. In every other
                                // case login is clicked, so a password still mistyped after 11
                                // retries is sent as typed.
                                if (_automation.Script.ContainsKey("password") &&
                                  !String.Equals(test_PasswordTextInput.Text, (string)_automation.Script["password"])
                                  && _retryCount < 11)
                                {
                                    _logger.Info("Password Field did not type in correctly .. Retrying");

                                    _automation.State = 104; // Try again
                                    ++_retryCount;

                                    // Clears the field before the next attempt at step 104 types
                                    // the password again.
                                    test_PasswordTextInput.SetText("");
                                    break;
                                }

                                _automation.Controller.ClickOnSprite(test_LoginButton, true, 0, 0, 0, 10, null);
                                _automation.State = -1;
                                break;
                            case 106:
                                // Same 30-second wait for error text as step 106 on the engine
                                // screen.
                                if ((_dateTime.Now - _started).TotalMilliseconds < 30000 && string.IsNullOrEmpty(test_ErrorText.GetText()))
                                {
                                    break;
                                }

                                if (string.IsNullOrEmpty(test_ErrorText.GetText()))
                                {
                                    _logger.Error("30 seconds passed since login attempt.  It didn't happen so failing test.");
                                }
                                else
                                {
                                    _logger.Error("Unable to log into server");
                                    _logger.Error(test_ErrorText.GetText());
                                }

                                _automation.Passed = false;
                                _automation.State += 1;
                                break;
                            case 107:
                                // End Test
                                _automation.State += 1;
                                break;
                            case 108:
                                // As on the engine screen, Test is set to end and the step is not
                                // advanced, so the hand-over repeats while the interaction lasts.
                                Dictionary<String, String> data = _automation.GetAutomationData();
                                if (data.ContainsKey("Test"))
                                {
                                    data["Test"] = "end";
                                }
                                else
                                {
                                    data.Add("Test", "end");
                                }
                                LetsGo("Test_Sequence", dataset: 0, activitySpecific: data);
                                break;
                            case 110:
                                // Step 110 posts a failed final result. Step 111 then leaves
                                // through LetsGo instead of switching to Test_Sequence.
                                _logger.Error("Unable to type in username at login.  Failing test.");
                                _automation.PostFinalResult(false);
                                _automation.State += 1;
                                break;
                            case 111:
                                LetsGo();
                                break;
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }
    }
}
