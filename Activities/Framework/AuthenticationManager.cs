using System;
using Imagine.Interface.Primitives;
using QuaviTix.Web;

namespace Imagine.Activities.Framework
{
    /// <summary>
    /// Answers the login screen's questions about how this launch may start: as the automation
    /// client, as a sales demo, or with credentials handed over on the command line (the launch
    /// link). None of these logs anyone in: command-line credentials still go through the server
    /// login, and the demo answers depend on a demo code that DemoAuthorization has validated.
    /// </summary>
    public class AuthenticationManager
    {
        /// <summary>
        /// Set to true by the login screen once DemoAuthorization has accepted a demo code.
        /// </summary>
        private const string DemoActivatedKey = "DemoActivated";

        /// <summary>
        /// The login screen stores the name of a special user (the demo account among them) under
        /// this key after a successful login, and deletes it after any other login.
        /// </summary>
        private const string LoggedInUserKey = "LoggedInUser";

        private const string DemoUserName = "demo";

        /// <summary>
        /// Launch-link parameters (see SetUrlParameterPreferences) holding the student's name and
        /// password.
        /// </summary>
        private const string StudentNameParameter = "studentname";
        private const string StudentPasswordParameter = "studentpwd";

        private readonly IPreferences _preferences;
        private readonly IApplicationParameters _applicationParameters;

        public AuthenticationManager(IPreferences preferences, IApplicationParameters applicationParameters)
        {
            _preferences = preferences;
            _applicationParameters = applicationParameters;
        }

        /// <summary>
        /// True when the activity to run is one of the automation client's: a Test_ activity, the
        /// automation client menu or the framework tester (the same names the automation detector
        /// goes by). A missing activity name is not the automation client, nor is Test_Initial, the
        /// test of the login itself (the detector's IsTest), whose login screen is played.
        /// </summary>
        public bool IsAutomationClient(string nextActivity)
        {
            if (string.IsNullOrEmpty(nextActivity))
            {
                return false;
            }

            return (nextActivity.StartsWith("Test_") && nextActivity != "Test_Initial")
                   || nextActivity.Contains("AutomationClient")
                   || nextActivity.Contains("ActivityFrameworkTester");
        }

        /// <summary>
        /// True only after a demo code was validated on this device.
        /// </summary>
        public bool IsDemoAuthorized
        {
            get { return _preferences.HasKey(DemoActivatedKey) && _preferences.GetBoolean(DemoActivatedKey); }
        }

        /// <summary>
        /// True when the last successful login on this device was the demo account. Callers check
        /// IsDemoAuthorized as well.
        /// </summary>
        public bool IsSalesDemo
        {
            get
            {
                var loggedInUser = _preferences.HasKey(LoggedInUserKey) ? _preferences.GetString(LoggedInUserKey) : null;
                return string.Equals(loggedInUser, DemoUserName, StringComparison.OrdinalIgnoreCase);
            }
        }

        public string CommandLineStudentName
        {
            get { return _applicationParameters.GetString(StudentNameParameter); }
        }

        public string CommandLineStudentPwd
        {
            get { return _applicationParameters.GetString(StudentPasswordParameter); }
        }

        /// <summary>
        /// True when the launch link named a student and gave a password (which may be empty).
        /// </summary>
        public bool CommandLineCredentialsProvided
        {
            get { return !string.IsNullOrEmpty(CommandLineStudentName) && CommandLineStudentPwd != null; }
        }

        /// <summary>
        /// Forgets the command-line credentials, so that they are used for one login only.
        /// </summary>
        public void ClearCommandLineCredentials()
        {
            _applicationParameters.DeleteKey(StudentNameParameter);
            _applicationParameters.DeleteKey(StudentPasswordParameter);
        }
    }
}
