/*
 * Handles an incoming single sign-on URL. It checks that the URL is a well-formed absolute URI,
 * reads the responsedetails, signature and role query values, and acts only when both signature
 * and token are present. On acceptance it writes engine connection preferences from the same
 * query, then stores login type, signature and token on the shared login details object. Finally
 * it starts the login activity, ending the current session first if someone is logged in. The URL
 * itself is only ever logged with its query removed.
 */
using System;
using QuaviTix;
using QuaviTix.Tasks;
using QuaviTix.Web;
using Imagine.Framework;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject;

namespace Imagine.Framework.ServerCommunication
{
    public class SingleSignOnURLParser : IUrlHandler
    {
        private readonly ILogger _logger;
        private readonly IServerCommunication _serverCommunication;
        private readonly IAuthenticationInfo _authenticationInfo;
        private readonly ISingleSignOnLoginDetails _singleSignOn;
        private readonly IPreferences _preferences;
        private readonly IActivityLoader _activityLoader;

        public SingleSignOnURLParser(IActivityLoader activityLoader, ILogger logger, IServerCommunication serverCommunication, IAuthenticationInfo authenticationInfo, 
            ISingleSignOnLoginDetails singleSignOn, IPreferences preferences)
        {
            _logger = logger;
            _serverCommunication = serverCommunication;
            _authenticationInfo = authenticationInfo;
            _singleSignOn = singleSignOn;
            _preferences = preferences;
            _activityLoader = activityLoader;
        }

        public void HandleUrl(string url)
        {
            // A null or empty url passes StripQuery unchanged, and IsUrlValid then throws
            // ArgumentException instead of returning false.
            _logger.Debug("Parsing url: " + StripQuery(url));
            if (!IsUrlValid(url))
            {
                _logger.Info("Invalid url passed to be parsed for sso login: " + StripQuery(url));
                return;
            }
            
            _logger.Debug("Getting response details");
            string responseDetails, signature, role;

            ParseUrlForSsoDetails(url, out responseDetails, out signature, out role);

            _logger.Debug(string.Format("Response details found for role: {0} ", role));

            // Role is not required here; a missing or unrecognised role is stored as
            // LoginType.Unknown.
            if (SsoDetailsAreValid(signature, responseDetails))
            {
                _logger.Debug("setting engine preferences.");
                // Preferences are written before the details are stored and before BeginLogin, so
                // the login that follows starts after the new engine address, HTTPS flag and site
                // code are in place.
                SetEnginePrefences(url);
                _logger.Debug("finished setting engine preferneces.");

                _logger.Debug("Persisting single sign on details.");
                PersistSingleSignOnDetails(responseDetails, signature, role);

                _logger.Debug("Finsihed Persisting single sign on details.");
                // if the user is logged in, terminate current session
                if (_authenticationInfo.LoggedInUser != null || _authenticationInfo.IsStudentLoggedIn)
                {
                    _logger.Debug("User is logged in logging out.");
                    // The login starts only from the continuation, after TerminateSession's task
                    // has finished, so the old session ends before a new login begins.
                    _serverCommunication.TerminateSession(SessionEndingStatus.ChangingSettings).ContinueWith(task =>
                    {
                        _logger.Debug("logout successful.");
                        BeginLogin();
                    }, TaskContinuationOptions.ExecuteSynchronously);
                }
                else
                {
                    BeginLogin();
                }
            }
            else
                _logger.Info("Ignoring Single sign on request since it is missing either the signature or the token.");
        }
        public void BeginLogin()
        {
            _logger.Debug("Initaiating sso login.");
            // Login is started by requesting the next activity from the Initial state; this method
            // does no authentication itself.
            _activityLoader.GetNextActivity("Initial");
            _logger.Debug("Finished getting next activity.");
        }

        public void PersistSingleSignOnDetails(string responseDetails, string signature, string role)
        {
            _singleSignOn.LoginType = StringToLoginType(role);
            _singleSignOn.Signature = signature;
            _singleSignOn.Token = responseDetails;
        }
        /// <summary>
        /// Trims and lowercases before comparing, so ' Teacher ' and 'USER' both map to Teacher and
        /// ' student' to Student; null, empty and any other text give Unknown.
        /// </summary>
        public LoginType StringToLoginType(string loginType)
        {
            if (string.IsNullOrEmpty(loginType))
                return LoginType.Unknown;

            loginType = loginType.Trim().ToLower();
            if (loginType == "user" || loginType == "teacher")
                return LoginType.Teacher;
            if (loginType == "student")
                return LoginType.Student;

            return LoginType.Unknown;
        }

        public bool IsUrlValid(string url)
        {
            if (string.IsNullOrEmpty(url))
                throw new ArgumentException("url cannot be empty or null.", url);

            // Only absolute, well-formed URIs pass; a relative value such as /sso?role=student
            // returns false.
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                _logger.DebugFormat("Ignoring URL: '{0}' because it is not well formed.", new object[] { StripQuery(url) });
                return false;
            }
            return true;

        }

        /// <summary>
        /// Only presence is checked; nothing here verifies the signature against the token.
        /// </summary>
        public bool SsoDetailsAreValid(string signature, string token)
        {
            _logger.Info("validating response details with result: " + (!string.IsNullOrEmpty(signature) && !string.IsNullOrEmpty(token)));
            return !string.IsNullOrEmpty(signature) && !string.IsNullOrEmpty(token);
        }

        public void ParseUrlForSsoDetails(string url, out string responseDetails, out string signature, out string role)
        {
            var uri = new Uri(url);
            // Only the query part of the URI is parsed, so values in the path or fragment are
            // ignored.
            var queryStringPairs = HttpUtility.ParseQueryString(uri.Query);
            queryStringPairs.TryGetValue("responsedetails", out responseDetails);
            queryStringPairs.TryGetValue("signature", out signature);
            queryStringPairs.TryGetValue("role", out role);
        }

        public void SetEnginePrefences(string url)
        {
            _logger.Debug("getting query parameters");
            var uri = new Uri(url);
            // we cannot get children of the query without parsing using custom querystring parser
            var queryStringPairs = HttpUtility.ParseQueryString(uri.Query);

            _logger.Info("finished getting query parameters");

            _logger.Debug("getting engine address");
            //Get Engine Address
            string engineAddress = null;
            if (queryStringPairs.TryGetValue("engineaddress", out engineAddress))
            {
                //Only case it wouldn't contain Http:// or https:// is if it came from a test.
                _preferences.SetString("EngineAddress", engineAddress.ToLower().Replace("http://", string.Empty).Replace("https://", string.Empty));
            }
            _logger.Debug("finished getting engine address");
            _logger.Debug("getting https enabled");
            string enableHttps = null;
            if (queryStringPairs.TryGetValue("enablehttps", out enableHttps))
            {
                bool https = false;
                // If parsing fails, https stays false, so any value other than true or false, in
                // any letter case, stores false.
                bool.TryParse(enableHttps, out https);
                _preferences.SetBoolean("EnableHttps", https);
            }
            _logger.Debug("finished getting https enabled");

            string siteCode = null;
            _logger.Debug("getting sitecode");
            // Unlike the other two keys, an empty site code is ignored rather than stored.
            if (queryStringPairs.TryGetValue("sitecode", out siteCode) && !string.IsNullOrEmpty(siteCode))
            {
                _preferences.SetString("CloudSiteCode", siteCode);
            }
            _logger.Debug("finsihed getting sitecode");
        }

        private static string StripQuery(string url)
        {
            if (string.IsNullOrEmpty(url))
                return url;

            var queryStart = url.IndexOf('?');
            return queryStart < 0 ? url : url.Substring(0, queryStart);
        }
    }
}
