/*
 * Runs the server side of a student session: requesting each next activity, ending the session,
 * and logging the student out. RequestActivityFromEngine builds a GetNextActivityRequest, from a
 * freshly built StudentSession when no earlier GetNextActivity response is stored, or else from
 * the stored session plus the completed-activity data. HandleGetNextActivityResponse stores that
 * response, updates the session, maps the activity to a class name and raises
 * RequestNextActivityComplete, or asks again at once when the activity is unknown. Two retry
 * callbacks decide whether a failed request repeats, restarts, pauses behind the pause screen or
 * is cancelled. EndTheCurrentSession and OnApplicationQuit lead into TerminateSession, whose every
 * path ends in Logout. Logout raises TerminateSessionComplete. The session state and the data-set
 * cache are static, so all instances share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agatha.Common;
using Imagine.Activities;
using Imagine.Activities.PopupWindow;
using Imagine.Business.Model;
using QuaviTix;
using Imagine.Data.Runtime;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Services.RequestsAndResponses;
using QuaviTix.Extensions;
using Imagine.Framework.ServerCommunication;
using Uniject;
using Uniject.Impl;
using Static = Imagine.Interface.Static;

namespace Imagine.Framework
{
    /// <summary>
    /// Subscribes to the pause screen's RetryPressed when it is built, and Dispose unsubscribes it
    /// again, along with any close-button handler added for the no-network popup.
    /// </summary>
    public class EngineFunctions : ComponentBase
    {
        /// <summary>
        /// Translated once in the constructor and then shown as the loading text whenever the
        /// connecting overlay appears, both from the retry policy and from the Retry button.
        /// </summary>
        public string PauseScreenConnectingMsg;

        private readonly ILogger _logger;
        private readonly IDateTime _dateTime;
        private readonly IPreferences _preferences;
        private readonly NavBar _navBar;
        private readonly PopupWindowManager _popupWindowManager;
        private readonly PauseScreen _pauseScreen;

        private readonly IEngineProxy _engineProxy;
        private readonly OverlayScreen _overlayScreen;
        private readonly ProductConfigurator _productConfigurator;
        private readonly ISessionData _sessionData;
        private readonly IPreviousActivityData _previousActivityData;
        private readonly ISessionTimes _sessionTimes;

        /// <summary>
        /// Kept from the last no-network failure so that closing the error popup can repeat the
        /// same request with the same ended-activity arguments.
        /// </summary>
        private ActivityEndedEventArgs _lastEndedEventArgs;
        /// <summary>
        /// Remembered only so that Dispose can detach CloseButtonOnPressed from the popup button it
        /// was attached to.
        /// </summary>
        private IGUIButton _windowCloseButton;
        private readonly ISequenceDataProvider _sequenceDataProvider;
        private bool _loggingOut;
        /// <summary>
        /// Static, so every instance reads and writes the same session; LogStudentOutFromEngine
        /// clears this field directly, because the property setter ignores null.
        /// </summary>
        private static SessionState _sessionState;
        /// <summary>
        /// Lazy cache for MaxKnownDataSet; null means not yet computed.
        /// </summary>
        private static int? _maxKnownDataSet;


        public EngineFunctions(GameObjectBase gameObjectBase, 
            ILogger logger, IDateTime dateTime, IPreferences preferences, NavBar navBar, PopupWindowManager popupWindowManager,
            PauseScreen pauseScreen, IEngineProxy engineProxy, OverlayScreen overlayScreen, 
            ProductConfigurator productConfigurator, ISequenceDataProvider sequenceDataProvider,
             ISessionData sessionData, IPreviousActivityData previousActivityData, ISessionTimes sessionTimes
            ) : base(gameObjectBase)
        {
            _logger = logger;
            _dateTime = dateTime;
            _preferences = preferences;
            _navBar = navBar;
            _popupWindowManager = popupWindowManager;
            _pauseScreen = pauseScreen;
            _engineProxy = engineProxy;
            _overlayScreen = overlayScreen;
            _productConfigurator = productConfigurator;
            _sessionData = sessionData;
            _previousActivityData = previousActivityData;
            _sessionTimes = sessionTimes;

            _sequenceDataProvider = sequenceDataProvider;

            PauseScreenConnectingMsg = productConfigurator.Translate(LanguageString.PauseScreenConnecting);

            _pauseScreen.RetryPressed += OnRetryPressed;            
            _loggingOut = false;
        }

        /// <summary>
        /// Raised with a false result after a failed request, and with true plus the class name,
        /// data set and activity data after a successful one.
        /// </summary>
        public event EventHandler<Framework.ServerCommunication.ActivityRequestResult> RequestNextActivityComplete;

        /// <summary>
        /// Raised last in Logout, after the student's data has been cleared.
        /// </summary>
        public event EventHandler TerminateSessionComplete;

        public SessionState SessionState
        {
            get { return _sessionState; }
            set
            {
                // A null value is ignored, so the property can never be cleared through this
                // setter, and a null session from the server leaves the previous one in place.
                if (value == null) return;
                _sessionState = value;
                // Enum.Parse matches by name, so the FirstLanguage value's name must exist in
                // QuaviTix.Language or an ArgumentException is thrown; by then _sessionState has
                // already been replaced, but the remaining Student fields have not.
                Static.Student.L1 = (QuaviTix.Language)Enum.Parse(typeof(QuaviTix.Language), value.FirstLanguage.ToString());
                // Only the English feature maps to EnglishUS; every other feature maps to
                // Americanspanish.
                Static.Student.L2 = value.FeatureID == Business.Model.SessionState.ProductFeature.English
                                        ? QuaviTix.Language.EnglishUS
                                        : QuaviTix.Language.Americanspanish;
                Static.Student.LanguageSupportOptions = (QuaviTix.Support.LanguageSupportOptions)value.LanguageSupportOption;
                // Non-student sessions, such as those of admins or product users, get placeholder
                // names instead of real ones.
                Static.Student.StudentName = (value is StudentSession) ? ((StudentSession) value).StudentName : "[Student Name]";
                Static.Student.Nickname = (value is StudentSession) ? ((StudentSession) value).NickName : "[Name]";
                Static.Student.WrittenLanguage = value.WrittenLanguage;
            }
        }

        /// <summary>
        /// Only a StudentSession is reported to the server; every branch, including failures and
        /// exceptions, ends in Logout.
        /// </summary>
        private void TerminateSession(TerminationMethod terminationMethod)
        {            
            var sessionState = SessionState as StudentSession;
            if (sessionState != null)
            {
                // Snapshot of the activity that was running when the session ended, stamped with
                // its elapsed time.
                var completedActivityData = _sequenceDataProvider.ToLegacyCompletedActivityData();
                completedActivityData.ActivityElapsedTime = _sessionTimes.ActivityElapsedTime;

                _logger.Info("ActivityContainer: Terminate Session.");

                ImagineRequest request = new SessionTerminatedRequest()
                {
                    Model = new SessionTerminatedInfo
                    {
                        TerminationMethod = terminationMethod,
                        SessionState = sessionState,
                        CompletedActivityData = completedActivityData
                    }
                };

                // The request already holds this same sessionState object, so setting the elapsed
                // time here still reaches the request that is sent below.
                sessionState.ElapsedTime = _sessionTimes.SessionElapsedTime;
                // Only a completed session sends the full activity data and the test results; any
                // other termination sends an empty CompletedActivityData that carries just the
                // activity elapsed time.
                if (terminationMethod == TerminationMethod.Completed)
                {
                    // This method also has the side-effect of mutating sessionState.TestResults.
                    SetTestResults();
                }
                else
                {
                    ((SessionTerminatedRequest)request).Model.CompletedActivityData = new CompletedActivityData
                    {
                        ActivityElapsedTime = completedActivityData.ActivityElapsedTime
                    };
                }

                try
                {
                    // The success and error callbacks both log out with the end-of-session screen.
                    // When the app is closing, the retry callback is null so that no retries are
                    // attempted; otherwise the best-effort retry policy is used.
                    _engineProxy.ProcessRequest(
                        new List<Request>() {request},
                        (ReceivedResponses response) =>
                        {
                            _logger.Info("ActivityContainer: SessionTerminatedRequest successful.");
                            Logout(true);
                        },
                        (OnErrorEventArgs err) =>
                        {
                            _logger.WarnFormat("ActivityContainer: SessionTerminatedRequest failed. Error: {0}, stack: {1}", err.ExceptionInfo.Message, err.ExceptionInfo.StackTrace);
                            Logout(true);
                        },
                        null, // onRetry 
                        terminationMethod == TerminationMethod.ClosingApp ? (Func<NetworkRetryEventArgs, FailedRequestAction>)null : MakeBestEffortToRetryRequest
                    );

                }
                catch (Exception ex)
                {
                    _logger.WarnFormat("ActivityContainer: TerminateSession: ProcessRequest exception: Type: {0}, Error: {1}, stack: {2}", ex.GetType(), ex.Message, ex.StackTrace);
                    Logout(true);
                }
            }
            else
            {
                // When this if is true, SessionState is not an instance of StudentSession, because Admin
                // or Product User has logged in with a non-cached previousCredentials. Either way, since no
                // server communication is required, just log out.

                Logout(false);
            }
        }

      

        /// <summary>
        /// Marks the logout, resets the session data and session timing, and optionally shows the
        /// end screen, then clears the stored responses and student through LogStudentOutFromEngine
        /// before announcing completion.
        /// </summary>
        protected virtual void Logout(bool showEndOfSessionScreen = true)
        {
            _logger.Info("ActivityContainer: Logging out.");

            _loggingOut = true;
            _sessionData.Reset();
            _sessionTimes.SessionEnded();

            if (showEndOfSessionScreen)
            {
                _overlayScreen.SetOverlayScreen(OverlayScreenType.EndOfSessionScreen);
            }

            LogStudentOutFromEngine();
            TerminateSessionComplete.RaiseEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Completed and LaunchException become server terminations. Any other status first clears
        /// the playing activity and the paused requests, then acts according to the pause screen's
        /// mode.
        /// </summary>
        public void EndTheCurrentSession(SessionEndingStatus status)
        {
            if (status == SessionEndingStatus.Completed)
            {
                TerminateSession(TerminationMethod.Completed);
            }
            else if (status == SessionEndingStatus.LaunchException)
            {
                TerminateSession(TerminationMethod.LaunchException);
            }
            else
            {
                //If the session is not over normally, it could be because
                // student quit, were kicked out of a menu by an activity,
                // or clicked the notebook exit button
                OnExitCommon();

                // Only these two modes act: CancelButton reports an aborted session, and
                // ErrorLogout logs out without contacting the server. Any other mode stops after
                // OnExitCommon.
                switch (_pauseScreen.Mode)
                {
                    case PauseScreenMode.CancelButton:
                        TerminateSession(TerminationMethod.Aborted);
                        break;
                    case PauseScreenMode.ErrorLogout:
                        Logout();
                        break;
                }
            }
        }

        /// <summary>
        /// Retries until the latest attempt started more than
        /// SecondsToWaitBeforeAbortBestEffortRetry (60) seconds ago. For example, if that attempt
        /// began 61 s ago, the result is Cancel; if it began 59 s ago, the result is Repeat.
        /// </summary>
        private FailedRequestAction MakeBestEffortToRetryRequest(NetworkRetryEventArgs args)
        {
            // The aim here is to try a Terminate Session request as a bonus to the user, but getting that
            // information is less important than getting an activity (with a Get Next Activity request).
            if (_dateTime.Now - args.LastRequestStartTime > TimeSpan.FromSeconds(SecondsToWaitBeforeAbortBestEffortRetry))
            {
                return FailedRequestAction.Cancel;
            }

            return FailedRequestAction.Repeat;
        }


        public const int SessionTerminationBoundrySeconds = 60;
        public const string StartStudentResponseKey = "StartStudentResponse";
        public const string StudentKey = "Student";
        public const string GetNextActivityResponseKey = "GetNextActivityResponse";
        /// <summary>
        /// Session-variable key counting consecutive identical MenuLevel responses.
        /// </summary>
        public const string ReviewMenuRepeatCount = "ReviewMenuRepeatCount";
        /// <summary>
        /// Class name substituted when the same menu is delivered too many times in a row.
        /// </summary>
        public const string EndOfProductActivityName = "EndOfProduct";
        /// <summary>
        /// Limit, in seconds since the latest attempt, for best-effort termination retries.
        /// </summary>
        public const int SecondsToWaitBeforeAbortBestEffortRetry = 60;
        /// <summary>
        /// Seconds a single attempt may run before the retry policy restarts it.
        /// </summary>
        public const int SecondsToWaitBeforeRestart = 10;
        public const string SessionTime = "SessionTime";
        /// <summary>
        /// Seconds since the original request before the pause screen is shown and the request is
        /// paused.
        /// </summary>
        public const int SecondsToWaitBeforePrompt = 32;

        /// <summary>
        /// Highest numeric value in the DataSet enum, computed on first access and then cached for
        /// all instances. Because the search starts at 0, it returns 0 if no value is positive. It
        /// is sent as ClientMaxSupportedDataSet.
        /// </summary>
        public static int MaxKnownDataSet
        {
            get
            {
                if (!_maxKnownDataSet.HasValue)
                {
                    _maxKnownDataSet = 0;
                    foreach (var dataSetValue in Enum.GetValues(typeof(DataSet)))
                    {
                        if ((int) dataSetValue > _maxKnownDataSet.Value)
                        {
                            _maxKnownDataSet = (int) dataSetValue;
                        }
                    }
                }
                return _maxKnownDataSet.Value;
            }
        }

        /// <summary>
        /// Removing the GetNextActivity response makes the next RequestActivityFromEngine take the
        /// new-session path. The start-student response is removed too, so it must be stored again
        /// before another request.
        /// </summary>
        public void LogStudentOutFromEngine()
        {
            Static.Persistent.SessionVariables.Remove(GetNextActivityResponseKey);
            Static.Persistent.SessionVariables.Remove(StartStudentResponseKey);

            _sessionState = null;
            _sessionData.Reset();
            Static.Student.SetToDefault();

            // Disables the Activity nav button and forgets the saved student number, so no
            // activity can be opened after logout.
            _navBar.DisableButton(NavBarButton.Activity, true);
            _preferences.DeleteKey("StudentNumber");
        }

        /// <summary>
        /// The presence of GetNextActivityResponseKey selects the path: absent means the first
        /// request after login, and present means the follow-up request carrying the results of the
        /// activity that just ended.
        /// </summary>
        public void RequestActivityFromEngine(ActivityEndedEventArgs endedEventArgs)
        {
            var previousActivityResponse = (GetNextActivityResponse)null;
            // The start-student response supplies the token for the request and, on the first
            // request, the session's name and prescribed length.
            var startStudentResponse = (StartStudentResponse)Static.Persistent.SessionVariables[StartStudentResponseKey];
            var sessionInfo = new GetNextActivityInfo();

            if (!Static.Persistent.SessionVariables.ContainsKey(GetNextActivityResponseKey))
            {
                Business.Model.StudentEx loginStudent = (Business.Model.StudentEx) Static.Persistent.SessionVariables[StudentKey];

                //Create new session info for new login with TestAdmin, Admin account without student login
                var oralLAnguage = (FirstLanguage)(loginStudent.OralLanguage.HasValue ? loginStudent.OralLanguage.Value : FirstLanguage.English);
                // A student with no oral or printout language set falls back to English and
                // NoPrefrence.
                var writtenLanguage = (Data.Runtime.WrittenLanguage)(loginStudent.PrintoutLanguage.HasValue ? loginStudent.PrintoutLanguage.Value : Data.Runtime.WrittenLanguage.NoPrefrence);

                // SessionTime is used as minutes, so for example 30 gives a PrescribedTime of 30
                // minutes. Supported activities and the maximum data set tell the server what this
                // client can play.
                var tmpSessionInfo = new StudentSession
                {
                    Token = startStudentResponse.Token,
                    Authenticated = false,
                    StartTime = _dateTime.Now,
                    PrescribedTime = new TimeSpan(0, 0, startStudentResponse.SessionTime, 0),
                    ElapsedTime = TimeSpan.Zero,
                    StudentName = startStudentResponse.Name,
                    ClientHasPrinter = true,
                    FirstLanguage = oralLAnguage,
                    WrittenLanguage = (Data.Runtime.WrittenLanguage) (byte)writtenLanguage,
                    FeatureID = _productConfigurator.ProductFeature.ToProductFeature(),
                    LanguageSupportOption = LanguageSupportOptions.Default,
                    Platform = SessionState.ClientPlatform.Unity,
                    ClientSupportedActivities = ActivityNameMap.GetCompletedActivitiesOfProductMode(_productConfigurator.ProductFeature).Select(x => x.ToEngineEnum()).ToArray(),
                    ClientMaxSupportedDataSet = MaxKnownDataSet,
                    ClientVersion = _preferences.GetString("AppVersion")
                };

                //Info should contain new session or previous log out session
                sessionInfo.SessionState = SessionState = tmpSessionInfo;
            }
            else
            {
                // This is a trip through calling GetNextActivity, for the request to get the next activity on the same session  
                previousActivityResponse =
                    (GetNextActivityResponse)Static.Persistent.SessionVariables[GetNextActivityResponseKey];
                // The completed-activity data comes from the sequence provider and is stamped with
                // the current activity elapsed time.
                var completedActivityInfo = _sequenceDataProvider.ToLegacyCompletedActivityData();
                completedActivityInfo.ActivityElapsedTime = _sessionTimes.ActivityElapsedTime;
                // A skipped activity reports its skip type and sends no scoring data.
                if (endedEventArgs.SkippedType != null)
                {
                    completedActivityInfo.SkippedType = (ActivitySkippedType)endedEventArgs.SkippedType.Value;
                    completedActivityInfo.ScoringData = null;
                }
                sessionInfo.CompletedActivityData = completedActivityInfo;
                sessionInfo.SessionState = SessionState;
            }

            //Update Elapsed time for client's end of session request.
            if (sessionInfo.SessionState is StudentSession)
            {
                ((StudentSession)sessionInfo.SessionState).ElapsedTime = _sessionTimes.SessionElapsedTime;
            }

            // Copies the latest test results onto the student session before it is sent.
            SetTestResults();

            GetNextActivityRequest activitiesReq = new GetNextActivityRequest()
            {
                AuthenticationToken = startStudentResponse.Token,
                Model = sessionInfo
            };

            try
            {
                // Captured for the error callback so that the failure log can name the student.
                var sessionState = (StudentSession)sessionInfo.SessionState;
                var endedArgs = endedEventArgs;

                // Uses RetryRequestUntilUserAborts, which can pause the request behind the pause
                // screen until the user retries or quits.
                _engineProxy.ProcessRequest(new List<Request> { activitiesReq },
                    responses => HandleGetNextActivityResponse(responses, endedEventArgs, previousActivityResponse),
                    exc =>HandleRequestActivityException(exc.ExceptionInfo, endedArgs, sessionState.StudentName),
                    null, //onRetry
                    RetryRequestUntilUserAborts);
            }
            catch (Exception ex)
            {
                // A synchronous exception is handled the same way as an asynchronous error.
                HandleRequestActivityException(new ExceptionInfo(ex), endedEventArgs, ((StudentSession)sessionInfo.SessionState).StudentName);
            }


        }

        private void SetTestResults()
        {
            if (SessionState is StudentSession)
            {
                ((StudentSession)SessionState).TestResults = _previousActivityData.TestResults;
            }
        }

        /// <summary>
        /// Failures are told apart by the exception type name (the full type name from ToString).
        /// No-network shows a retry popup and keeps the session; any other error is logged and logs
        /// the student out. Either way, listeners are told that the request failed.
        /// </summary>
        private void HandleRequestActivityException(ExceptionInfo exceptionInfo, ActivityEndedEventArgs endedEventArgs, string studentName)
        {
            if (exceptionInfo.Type == typeof(NoNetworkConnection).ToString())
            {
                OnNoNetwork(endedEventArgs);
            }
            else
            {
                _logger.ErrorFormat("ActivityContainer: Get next activity failed for student '{0}'. Error: {1}, stack: {2}", studentName, exceptionInfo.Message, exceptionInfo.StackTrace);
                Logout();
            }

            RequestNextActivityComplete.RaiseEvent(this,
               new ActivityRequestResult(false, string.Empty));
        }

        /// <summary>
        /// Each call attaches the handler to the new popup's close button and keeps the
        /// ended-activity arguments, so closing the popup repeats the request.
        /// </summary>
        private void OnNoNetwork(ActivityEndedEventArgs endedEventArgs)
        {
            int windowId = _popupWindowManager.ShowError("Network unavailable. Please connect to Wi-Fi or cellular network.");
            IWindow window = _popupWindowManager.GetWindowByID(windowId);
            _lastEndedEventArgs = endedEventArgs;
            _windowCloseButton = window.CloseButton;
            _windowCloseButton.Pressed += CloseButtonOnPressed;
        }

        private void CloseButtonOnPressed(object sender, PopupWindowButtonClickEventArgs popupWindowButtonClickEventArgs)
        {
            Window window = (Window)sender;
            // Acts only when the pressed button belongs to the window named in the event, and then
            // re-requests using the stored arguments.
            if (window.ID == popupWindowButtonClickEventArgs.WindowId)
            {
                RequestActivityFromEngine(_lastEndedEventArgs);
            }
        }

        /// <summary>
        /// Decides after each failed or slow attempt. No-network cancels at once. After 32 s from
        /// the original start, the request pauses and the ErrorLogout pause screen is shown once,
        /// guarded by RequestPaused. Without an error, an attempt older than 10 s restarts, and
        /// after 1.5 s the connecting overlay appears. For example, an original start 20 s ago with
        /// the latest attempt 12 s ago gives Restart, and 3 s with 3 s gives the overlay and
        /// Repeat.
        /// </summary>
        private FailedRequestAction RetryRequestUntilUserAborts(NetworkRetryEventArgs args)
        {
            if (args.ErrorEventArgs != null)
            {
                if (args.ErrorEventArgs.ExceptionInfo.Type == typeof(NoNetworkConnection).ToString())
                {
                    return FailedRequestAction.Cancel;
                }

                if (_dateTime.Now - args.OriginalRequestStartTime > TimeSpan.FromSeconds(SecondsToWaitBeforePrompt))
                {
                    if (!args.RequestPaused)
                    {
                        _overlayScreen.Hide();
                        _pauseScreen.Show(PauseScreenMode.ErrorLogout);
                    }

                    return FailedRequestAction.Pause;
                }
            }
            else
            {
                if (_dateTime.Now - args.OriginalRequestStartTime > TimeSpan.FromSeconds(SecondsToWaitBeforePrompt))
                {
                    if (!args.RequestPaused)
                    {
                        _overlayScreen.Hide();
                        _pauseScreen.Show(PauseScreenMode.ErrorLogout);
                    }

                    return FailedRequestAction.Pause;
                }

                if (_dateTime.Now - args.LastRequestStartTime > TimeSpan.FromSeconds(SecondsToWaitBeforeRestart))
                {
                    return FailedRequestAction.Restart;
                }

                if (_dateTime.Now - args.OriginalRequestStartTime > TimeSpan.FromMilliseconds(1500))
                {
                    _overlayScreen.Show();
                    _overlayScreen.SetLoadingScreenText(PauseScreenConnectingMsg);
                }
            }
            return FailedRequestAction.Repeat;
        }

        /// <summary>
        /// Storing the response switches later requests to the continuing-session path and keeps
        /// this response to compare menu repeats against. The server's session, printing, pass
        /// count, recordings and test section are copied into the shared session data.
        /// </summary>
        private void HandleGetNextActivityResponse(ReceivedResponses responses, ActivityEndedEventArgs endedEventArgs, GetNextActivityResponse previousActivityResponse)
        {
            var activityResponse = responses.Get<GetNextActivityResponse>();
            Static.Persistent.SessionVariables[GetNextActivityResponseKey] = activityResponse;

            SessionState = activityResponse.Model.SessionState;
            _sessionData.Product = _productConfigurator.ProductFeature;
            _sessionData.PrintingEnabled = activityResponse.Model.PrintingEnabled;
            _sessionData.TimesThrough = activityResponse.Model.TimesThrough;
            Static.Persistent.TimesThrough = activityResponse.Model.TimesThrough;
            _previousActivityData.PreviousRecordings = ExtractRecordingInfo(activityResponse.Model.ActivitySpecificDataCollection);
            _previousActivityData.PlacementTestSection = activityResponse.Model.TestSection;

            Dictionary<string, string> activitySpecificData = null;
            // Only ActivitySpecificData entries become the dictionary, and ToDictionary throws
            // ArgumentException on duplicate names. An empty result becomes null, so receivers see
            // null both for no collection and for no entries.
            if (activityResponse.Model.ActivitySpecificDataCollection != null)
            {
                activitySpecificData = activityResponse.Model.ActivitySpecificDataCollection
                    .OfType<ActivitySpecificData>()
                    .ToDictionary(asd => asd.Name, asd => asd.Value);
                if (activitySpecificData.Count == 0)
                {
                    activitySpecificData = null;
                }
            }

            //Don't allow to keep repeat Review menu more than 3
            string tmpActivityName = string.Empty;
            // On the first request there is no previous response, so the name stays empty and the
            // counter resets.
            if (previousActivityResponse!=null)
            {
                tmpActivityName = previousActivityResponse.Model.ActivityName;
            }
            // The counter rises only when the same activity containing MenuLevel arrives again;
            // any other response resets it to 0.
            if ((Static.Persistent.SessionVariables.ContainsKey(ReviewMenuRepeatCount)) &&
                (tmpActivityName == activityResponse.Model.ActivityName) && 
                (tmpActivityName.IndexOf("MenuLevel") >= 0))
            {
                int tmpRepeatCount = (int) Static.Persistent.SessionVariables[ReviewMenuRepeatCount];
                Static.Persistent.SessionVariables[ReviewMenuRepeatCount] = tmpRepeatCount + 1;
            }
            else
            {
                Static.Persistent.SessionVariables[ReviewMenuRepeatCount] = 0;
            }

            string className;
            int dataSetID = activityResponse.Model.DataSet;
            // A fourth identical menu in a row (counts 0, 1, 2, then 3) is replaced by
            // EndOfProduct with data set 0, and the counter is reset.
            if ( (int)Static.Persistent.SessionVariables[ReviewMenuRepeatCount] > 2)
            {
                Static.Persistent.SessionVariables[ReviewMenuRepeatCount] = 0;
                className = EndOfProductActivityName;
                dataSetID = 0;
            }
            else
            {
                try
                {
                    // An activity the client cannot map is skipped: it is marked Ignored, its
                    // timing is ended, and the next activity is requested straight away without
                    // raising the completion event. Exception types other than the three listed
                    // are rethrown.
                    className = ActivityNameMap.GetCompletedActivitiesOfProductMode(_productConfigurator.ProductFeature).GetClassName(activityResponse.Model.ActivityName);
                }
                catch (Exception ex)
                {
                    if (ex is ArgumentException || ex is KeyNotFoundException || ex is InvalidOperationException)
                    {
                        _logger.InfoFormat("EngineFunctions: Skipping unknown activity: {0}", activityResponse.Model.ActivityName);
                        endedEventArgs.SkippedType = SkipType.Ignored;
                        endedEventArgs.Activity = activityResponse.Model.ActivityName;
                        endedEventArgs.DataSet = activityResponse.Model.DataSet;
                        endedEventArgs.ActivitySpecific = activitySpecificData;
                        endedEventArgs.ReviewableActivityNode = null;
                        _sessionTimes.ActivityEnded();
                        RequestActivityFromEngine(endedEventArgs);
                        return;
                    }
                    else throw;
                }
             }


            // Raised only once a playable class name has been found or substituted.
            RequestNextActivityComplete.RaiseEvent(
                this,
                new ActivityRequestResult(true, className, dataSetID, activitySpecificData));
        }

        /// <summary>
        /// Keeps only RecordingData entries and returns an empty array, never null, when the
        /// collection is null.
        /// </summary>
        private RecordingInfo[] ExtractRecordingInfo(ActivitySpecificBase[] activitySpecificDataCollection)
        {
            var recordingInfo = new List<RecordingInfo>();
            if (activitySpecificDataCollection != null)
            {
                foreach (var activitySpecificData in activitySpecificDataCollection)
                {
                    var recordingData = activitySpecificData as RecordingData;
                        if (recordingData != null)
                            recordingInfo.Add(new RecordingInfo(recordingData.RawAudioData, recordingData.RecordingName, recordingData.Url));
                }
            }
            return recordingInfo.ToArray();
        }
        /// <summary>
        /// Answers the pause that RetryRequestUntilUserAborts causes: only in ErrorLogout mode, it
        /// resumes the paused requests and swaps the pause screen for the connecting overlay.
        /// </summary>
        public void OnRetryPressed(object sender, PauseScreenClickedEventArgs pauseScreenClickedEventArgs)
        {
            if (pauseScreenClickedEventArgs.Mode == PauseScreenMode.ErrorLogout)
            {
                _engineProxy.RestartPausedRequests();
                _pauseScreen.Hide();
                _overlayScreen.Show();
                _overlayScreen.SetLoadingScreenText(PauseScreenConnectingMsg);
            }
        }

        /// <summary>
        /// Clears what the session says is playing, and drops the paused requests so that a later
        /// Retry cannot resume them.
        /// </summary>
        private void OnExitCommon()
        {
            if (SessionState != null)
            {
                SessionState.CurrentlyPlayingActivity = null;
                SessionState.CurrentlyPlayingDataSet = null;
                SessionState.CurrentlyPlayingActivitySpecificCollection = null;
            }

            _engineProxy.RemovePausedRequests();
        }

        /// <summary>
        /// Terminates as ClosingApp, which sends the request without retries, and then runs the
        /// base quit handling.
        /// </summary>
        public override void OnApplicationQuit()
        {
            TerminateSession(TerminationMethod.ClosingApp);
            base.OnApplicationQuit();
        }

        /// <summary>
        /// Detaches the handlers attached in the constructor and in OnNoNetwork.
        /// </summary>
        public override void Dispose()
        {
            if (_windowCloseButton != null)
            {
                _windowCloseButton.Pressed -= CloseButtonOnPressed;
                _windowCloseButton = null;
            }

            if (_pauseScreen != null)
            {
                _pauseScreen.RetryPressed -= OnRetryPressed;
            }
        }
    }
}
