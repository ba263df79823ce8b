/*
 * Assembles a troubleshooting report, one line per item with a bold HTML-style label, from the
 * injected application, preference, session, authentication and configuration services and from
 * the static Persistent and Student data. The recording and state managers are optional settable
 * properties, and their lines appear only when they are set. The report is rebuilt on every read
 * of Info, so it shows current values.
 */
using System;
using System.Text;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using Imagine.Framework.ServerCommunication;
using Imagine.Framework;
using Imagine.Activities;

namespace Assets.Source.Framework
{
    public class ClientDebugInfo : ITroubleshootingInfo
    {
        /// <summary>
        /// None of the constructor's dependencies is null-checked; each one is dereferenced on
        /// every read of Info.
        /// </summary>
        private readonly IPreferences _preferences;
        private readonly IApplication _application;
        private readonly ISessionData _sessionData;
        private readonly IAuthenticationInfo _authenticationInfo;
        private readonly ISessionTimes _sessionTimes;
        private readonly ICloudDetector _cloudDetector;
        private readonly ProductConfigurator _configurator;

        public ClientDebugInfo(IApplication application, IPreferences preferences, ISessionData sessionData, IAuthenticationInfo authenticationInfo, ISessionTimes sessionTimes, ICloudDetector cloudDetector, ProductConfigurator configurator)
        {
            _preferences = preferences;
            _application = application;
            _sessionData = sessionData;
            _authenticationInfo = authenticationInfo;
            _sessionTimes = sessionTimes;
            _cloudDetector = cloudDetector;
            _configurator = configurator;
        }

        /// <summary>
        /// It has a public setter and a private getter. When it is null, the microphone permission
        /// line is left out.
        /// </summary>
        public IRecordingManager _recordingManager { private get; set; }

        /// <summary>
        /// When set, its Activity must be non-null, because Info calls Activity.GetType() on it.
        /// </summary>
        public IStateManager _stateManager { private get; set; }

        private string ReadableTimeSpan(TimeSpan timespan)
        {
            // TimeSpan.MaxValue stands for a prescribed time without a limit.
            if (timespan == TimeSpan.MaxValue)
            {
                return "Unlimited";
            }

            // Total minutes are floored, so hours fold into the minutes: 1 h 5 min 7 s gives
            // "65:07", and 30 s gives "00:30".
            return Math.Floor(timespan.TotalMinutes).ToString("00") + ":" + timespan.Seconds.ToString("00");
        }

        public string Info
        {
            get
            {
                var info = new StringBuilder();

                if (_stateManager != null)
                {
                    info.Append("<b>Activity: </b>").Append(_stateManager.Activity.GetType().Name).Append(": ").Append(_stateManager.Activity.DataSet).Append("\n");
                    info.Append("<b>Interaction: </b>").Append(_stateManager.State).Append(".").Append(_stateManager.WaitInteraction).Append("\n");
                }

                info.Append("<b>Platform: </b>").Append(_application.Platform).Append(" on ").Append(_application.OperatingSystem).Append("\n");

                info.Append("<b>System Memory: </b>").Append(_application.SystemMemorySize).Append(" MB").Append("\n");
                info.Append("<b>Is Touch Screen Device: </b>").Append(_application.IsTouchScreen ? "Yes" : "No").Append("\n");
                // On a Chromebook the microphone presence line is left out.
                if (!_application.IsChromeBook)
                {
                    info.Append("<b>Microphone Present: </b>").Append(_application.HasMicrophone ? "Yes" : "No").Append("\n");
                }

                if (_recordingManager != null)
                {
                    info.Append("<b>Microphone Has Permission: </b>").Append(_recordingManager.HasPermission() ? "Yes" : "No").Append("\n");
                }

                info.Append("<b>Current Media Server: </b>").Append(_sessionData.MediaServerInfo.BestMediaServer).Append("\n");
                info.Append("<b>Caching Mode: </b>").Append(_application.CachingMode).Append("\n");
                // In cloud mode the report shows the site code preference; otherwise it shows the
                // engine address preference.
                if (_cloudDetector.UseCloud)
                {
                    info.Append("<b>Site Code: </b>").Append(_preferences.GetString("CloudSiteCode")).Append("\n");
                }
                else
                {
                    info.Append("<b>Engine address: </b>").Append(_preferences.GetString("EngineAddress")).Append("\n");
                }

                info.Append("<b>Times Through: </b>").Append(Persistent.TimesThrough).Append("\n");
                
                info.Append("<b>IP Address: </b>").Append(_application.IPAddress).Append("\n");
                info.Append("<b>Client Version: </b>").Append(_preferences.GetString("AppVersion")).Append("\n");
                info.Append("<b>Default Product Feature: </b>").Append(_preferences.GetString("ProductFeature")).Append("\n");
                info.Append("<b>Current Product Feature: </b>").Append(_configurator.ProductFeature).Append("\n");

                // Student lines are added only while a student is logged in, because they read the
                // static Student data.
                if (_authenticationInfo.IsStudentLoggedIn)
                {
                    info.Append("<b>Oral Language: </b>").Append(Student.L1).Append("\n");
                    info.Append("<b>Written Language: </b>").Append(Student.WrittenLanguage).Append("\n");
                    info.Append("<b>Student Name: </b>").Append(Student.StudentName).Append("\n");
                    // For example, 12 min 3 s elapsed with a MaxValue prescription gives
                    // "12:03/Unlimited".
                    info.Append("<b>Elapsed/Prescribed Time: </b>").Append(ReadableTimeSpan(_sessionTimes.SessionElapsedTime)).Append("/").Append(ReadableTimeSpan(_sessionTimes.SessionPrescribedTime)).Append("\n");
                }

                return info.ToString();
            }
        }
    }
}
