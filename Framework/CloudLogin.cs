/*
 * Signs users in against a token endpoint, either with a name and password or with an encrypted
 * single-sign-on token, and also checks whether a site code exists. Both sign-in paths post a form
 * body, then send a successful response to HandleSuccess and a failed one to HandleError.
 * HandleSuccess loads the token response into the shared token-info object and maps its role to a
 * login type. For students only, it then fetches the student record and applies it to static
 * student state and the session timers, and the returned task completes only after that.
 */
using System.Collections.Generic;
using Imagine.Business.Model.Container.Unity;
using QuaviTix;
using QuaviTix.Extensions;
using QuaviTix.Tasks;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using Imagine.Framework.ServerCommunication;
using WrittenLanguage = Imagine.Data.Runtime.WrittenLanguage;

namespace Imagine.Framework
{
    public class CloudLogin : IServerLogin
    {
        private readonly IRestClientFactory _restClientFactory;
        private readonly ISessionData _sessionData;
        private readonly IPreferences _preferences;
        private readonly ICloudUrlProvider _cloudUrlProvider;
        private readonly ICloudClientIdProvider _cloudClientIdProvider;
        private readonly IOAuthTokenInfo _oAuthTokenInfo;
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private readonly ISessionTimes _sessionTimes;
        private readonly ICloudSiteCodeProvider _cloudSiteCodeProvider;

        public CloudLogin(IRestClientFactory restClientFactory, ISessionData sessionData, IPreferences preferences,
            ICloudUrlProvider cloudUrlProvider, ICloudClientIdProvider cloudClientIdProvider,
            IOAuthTokenInfo oAuthTokenInfo, IDynamicDataProvider dynamicDataProvider, ISessionTimes sessionTimes,
            ICloudSiteCodeProvider cloudSiteCodeProvider)
        {
            _restClientFactory = restClientFactory;
            _sessionData = sessionData;
            _preferences = preferences;
            _cloudUrlProvider = cloudUrlProvider;
            _cloudClientIdProvider = cloudClientIdProvider;
            _oAuthTokenInfo = oAuthTokenInfo;
            _dynamicDataProvider = dynamicDataProvider;
            _sessionTimes = sessionTimes;
            _cloudSiteCodeProvider = cloudSiteCodeProvider;
        }

        public Task<LoginResult> Login(string login, string password, LoginType loginType = LoginType.Any)
        {
            var tokenUrl = new System.Uri(_cloudUrlProvider.ManagerApi, "token");
            // LoginType is tested as a flag, so any value carrying the Student flag gets the
            // suffix when the site code is valid. For example, login student1 with site code ABC
            // becomes student1@ABC, which is sent as student1%40ABC after escaping.
            if ((loginType & LoginType.Student) == LoginType.Student && _cloudSiteCodeProvider.HasValidSiteCode)
            {
                login += "@" + _cloudSiteCodeProvider.SiteCode;
            }
            var loginPostData = string.Format("grant_type=password&username={0}&password={1}&client_id={2}",
                System.Uri.EscapeDataString(login ?? string.Empty), System.Uri.EscapeDataString(password ?? string.Empty), _cloudClientIdProvider.Id);
            // The secret is added only when the provider has one; without it the body carries just
            // the client id.
            if (_cloudClientIdProvider.Secret != null)
            {
                loginPostData += string.Format("&client_secret={0}", _cloudClientIdProvider.Secret);
            }
            var headers = new Dictionary<string, string>() { { "Content-Type", "application/x-www-form-urlencoded" } };
            var client = _restClientFactory.Create(HttpVerb.POST, tokenUrl.ToString(), loginPostData, headers);
            // The returned task is completed by hand because a student sign-in needs a second
            // request inside HandleSuccess before the result is known.
            var tcs = new TaskCompletionSource<LoginResult>();

            client.Execute().ContinueWith(task =>
            {
                if (task.Result.IsSuccess)
                {
                    HandleSuccess(task.Result.Content)
                        .ContinueWith(successTask => tcs.SetResult(successTask.Result), TaskContinuationOptions.ExecuteSynchronously);
                }
                else
                {
                    tcs.SetResult(HandleError(loginType, task.Result.StatusCode, task.Result.ErrorDetails));
                }
            }, TaskContinuationOptions.ExecuteSynchronously);

            return tcs.Task;
        }

        public Task<LoginResult> ValidateServerName(string serverName)
        {
            SiteCodeInfo siteCodeInfo = SiteCodeInfo.Parse(serverName);
            // The environment prefix is written to the shared URL provider before ManagerApi is
            // read, and it stays set after this call whatever the response.
            _cloudUrlProvider.EnvironmentPrefix = siteCodeInfo.EnvironmentPrefix;

            // Check if sitecode exists
            var siteCodeUrl = new System.Uri(_cloudUrlProvider.ManagerApi, "v0.9/authenticationSiteCodes/" + siteCodeInfo.SiteCode);
            var client = _restClientFactory.Create(HttpVerb.GET, siteCodeUrl.ToString());

            // Success here only means the site code was found. The result carries the Teacher
            // login type and no token.
            return client.Execute().ContinueWith(task =>
            {
                if (task.Result.IsSuccess)
                {
                    return new LoginResult(true, LoginType.Teacher, string.Empty, null);
                }
                else
                {
                    return HandleError(LoginType.Teacher, task.Result.StatusCode, task.Result.ErrorDetails);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Maps a failed response to a LoginResult whose message is a key such as
        /// TeacherNameIncorrect. Only status 400 is specialised by login type, and the type is
        /// compared by equality, so any value other than exactly Teacher or Student falls to
        /// AccountNameIncorrect. Every other status returns LoginError with the server's error
        /// details as its argument.
        /// </summary>
        private LoginResult HandleError(LoginType loginType, int responseCode, string error)
        {
            // Manager API returns error details that are not particularly user friendly:
            // {"error":"invalid_request","error_description":"The user name or password is incorrect."}
            // so we try to do some special case handling for this particular code
            if (responseCode == 400)
            {
                if (loginType == LoginType.Teacher)
                {
                    return new LoginResult(false, LoginType.None, "TeacherNameIncorrect", null);
                }
                else if (loginType == LoginType.Student)
                {
                    return new LoginResult(false, LoginType.None, "StudentNameIncorrect", null);
                }
                else
                {
                    return new LoginResult(false, LoginType.None, "AccountNameIncorrect", null);
                }
            }
            else
            {
                return new LoginResult(false, LoginType.None, "LoginError", new object[] { error });
            }
        }

        private Task<LoginResult> HandleSuccess(string response)
        {
            _oAuthTokenInfo.ParseJson(response);

            LoginType loginType;
            // An unrecognised or missing role still produces a successful result, with
            // LoginType.None and no student setup.
            switch(_oAuthTokenInfo["role"])
            {
                case "Student":
                    loginType = LoginType.Student;
                    string studentName = _oAuthTokenInfo["displayName"];

                    _sessionData.StudentName = studentName;
                    // The name goes both to the session data and to the static Student holder.
                    Student.StudentName = studentName;
                    _sessionData.Product = GetProductFromPrefs();
                    break;
                case "Teacher":
                case "Administrator":
                case "ILAdmin":
                    loginType = LoginType.Teacher;
                    break;
                default:
                    loginType = LoginType.None;
                    break;
            }

            // The access token is attached as UTF-8 bytes. For a student, this same result is
            // returned only if the follow-up student request and its parsing both succeed.
            LoginResult loginResult = new LoginResult(true, loginType, string.Empty, null, System.Text.Encoding.UTF8.GetBytes(_oAuthTokenInfo.AccessToken));
            if (loginType == LoginType.Student)
            {
                var taskCompletionSource = new TaskCompletionSource<LoginResult>();
                var studentInfoUrl = new System.Uri(_cloudUrlProvider.ManagerApi, "v0.9/students/" + _oAuthTokenInfo["id"]);
                // The student record is fetched with the id claim from the token. A parse failure
                // in SetStudentDetails becomes LoginError carrying the exception message, and a
                // failed request goes through HandleError with the Student type, so a 400 gives
                // StudentNameIncorrect.
                _restClientFactory.Create(HttpVerb.GET, studentInfoUrl.ToString()).Execute().ContinueWith(studentInfoResult =>
                {
                    if (studentInfoResult.Result.IsSuccess)
                    {
                        try
                        {
                            SetStudentDetails(studentInfoResult.Result.Content);
                            taskCompletionSource.SetResult(loginResult);
                        }
                        catch (System.Exception e)
                        {
                            taskCompletionSource.SetResult(new LoginResult(false, LoginType.None, "LoginError", new object[] { e.Message }));
                        }
                    }
                    else
                    {
                        taskCompletionSource.SetResult(HandleError(loginType, studentInfoResult.Result.StatusCode, studentInfoResult.Result.ErrorDetails));
                    }
                }, TaskContinuationOptions.ExecuteSynchronously);

                return taskCompletionSource.Task;
            }

            return Task.FromResult(loginResult);
        }

        private void SetStudentDetails(string response)
        {
            var studentInfo = _dynamicDataProvider.ToDictionary(response);
            // Enum.Parse throws if either field is missing or names an unknown value, and the
            // caller then reports a login error.
            Student.L1 = (Language)System.Enum.Parse(typeof(Language), studentInfo["firstLanguage"].ToString());
            Student.WrittenLanguage = (WrittenLanguage)System.Enum.Parse(typeof(WrittenLanguage), studentInfo["writtenLanguage"].ToString());
            // Only a boxed long is accepted, so a value of 30 gives a 30-minute session. A
            // missing, null or differently typed value leaves the session unlimited as
            // TimeSpan.MaxValue.
            if (studentInfo.ContainsKey("sessionTime") && studentInfo["sessionTime"] is long)
            {
                _sessionTimes.SessionPrescribedTime = System.TimeSpan.FromMinutes((long)studentInfo["sessionTime"]);
            }
            else
            {
                _sessionTimes.SessionPrescribedTime = System.TimeSpan.MaxValue;
            }
            // Reached only when both language fields parsed, so the session clock starts only for
            // a student whose record was read successfully.
            _sessionTimes.SessionStarted();
        }

        private Product GetProductFromPrefs()
        {
            Product product;
            // Falls back to Espanol when the stored product preference cannot be converted to a
            // Product value.
            if (!_preferences.GetString(ExternalLaunchConstants.ProductFeatureKey).ToEnum<Product>(out product))
            {
                product = Product.Espanol;
            }
            
            return product;
        }

	    public Task<LoginResult> LoginWithToken(string token, string tokenSignature, LoginType loginType)
	    {
		    // Without a valid site code, no request is sent and the task completes at once with
		    // the default LoginResult.
		    if (!_cloudSiteCodeProvider.HasValidSiteCode)
		    {
				return Task.FromResult(default(LoginResult));
		    }

		    var tokenUrl = new System.Uri(_cloudUrlProvider.ManagerApi, "token");
		    // As with the password login, the token and signature are URI-escaped before going
		    // into the form body.
		    var loginPostData = string.Format("grant_type=ssotoken&encryptedtoken={0}&signature={1}&client_id={2}",
			    System.Uri.EscapeDataString(token ?? string.Empty), System.Uri.EscapeDataString(tokenSignature ?? string.Empty), _cloudClientIdProvider.Id);
		    if (_cloudClientIdProvider.Secret != null)
		    {
			    loginPostData += string.Format("&client_secret={0}", _cloudClientIdProvider.Secret);
		    }
		    var headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		    var client = _restClientFactory.Create(HttpVerb.POST, tokenUrl.ToString(), loginPostData, headers);
		    // From here the flow matches Login: the same success and error handling, with the
		    // caller's loginType used for error messages.
		    var tcs = new TaskCompletionSource<LoginResult>();

		    client.Execute().ContinueWith(task =>
		    {
			    if (task.Result.IsSuccess)
			    {
				    HandleSuccess(task.Result.Content)
					    .ContinueWith(successTask => tcs.SetResult(successTask.Result), TaskContinuationOptions.ExecuteSynchronously);
			    }
			    else
			    {
				    tcs.SetResult(HandleError(loginType, task.Result.StatusCode, task.Result.ErrorDetails));
			    }
		    }, TaskContinuationOptions.ExecuteSynchronously);

		    return tcs.Task;
	    }

	    /// <summary>
	    /// Stores the name exactly as given. ValidateServerName parses such a name into a prefix
	    /// and a site code, but this method keeps the unparsed text.
	    /// </summary>
	    public void SaveAsUsersServer(string serverName)
	    {
		    _preferences.SetString("CloudSiteCode", serverName);
		    _preferences.DeleteKey("EngineAddress");
	    }
    }
}
