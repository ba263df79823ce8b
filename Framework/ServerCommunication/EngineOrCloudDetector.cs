/*
 * Chooses between a cloud server and an engine server for login and server validation. Login and
 * LoginWithToken go to the cloud whenever the site code provider holds a valid site code, and to
 * the engine otherwise. ValidateServerName probes both servers at once and records which one
 * succeeded first. SaveAsUsersServer later uses that record to pick the backend that stores the
 * server name, so validation should run before saving.
 */
using QuaviTix.Tasks;
using Imagine.Activities;
using Imagine.Interface.Enum;
using Imagine.Interface.Primitives;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    public class EngineOrCloudDetector : IServerLogin
    {
        private readonly IServerLogin _engine;
        private readonly IServerLogin _cloud;
        private readonly IPreferences _preferences;
        /// <summary>
        /// Set only by ValidateServerName and stays false until an engine validation wins, so
        /// saving before any validation goes to the cloud.
        /// </summary>
        private bool useEngine;
        private readonly ICloudSiteCodeProvider _cloudSiteCodeProvider;

        public EngineOrCloudDetector(IServerLogin engine, IServerLogin cloud, IPreferences preferences, ICloudSiteCodeProvider cloudSiteCodeProvider)
        {
            _engine = engine;
            _cloud = cloud;
            _preferences = preferences;
            _cloudSiteCodeProvider = cloudSiteCodeProvider;
        }

        public Task<LoginResult> Login(string login, string password, LoginType loginType = LoginType.StudentOrTeacher)
        {
            return UseCloud ? _cloud.Login(login, password, loginType) : _engine.Login(login, password, loginType);
        }

        public Task<LoginResult> LoginWithToken(string token, string tokenSignature, LoginType loginType)
        {
            return UseCloud ? _cloud.LoginWithToken(token, tokenSignature, loginType) : _engine.LoginWithToken(token, tokenSignature, loginType);
        }

        public Task<LoginResult> ValidateServerName(string serverName)
        {
            var tcs = new TaskCompletionSource<LoginResult>();
            // Each continuation completes tcs only after IsFirstRequest on this shared flag
            // returns true, which stops the three continuations from racing to set the result.
            var sentResponse = new VolatileFlag();
            Task cloudValidation = _cloud.ValidateServerName(serverName).ContinueWith(x =>
            {
                if (x.Result.Success && sentResponse.IsFirstRequest())
                {
                    useEngine = false;
                    tcs.SetResult(x.Result);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);

            // Kept so the fallback below can report the engine's response when neither server
            // succeeds.
            LoginResult engineResponse = default(LoginResult);
            Task engineValidation = _engine.ValidateServerName(serverName).ContinueWith(x =>
            {
                if (x.Result.Success && sentResponse.IsFirstRequest())
                {
                    useEngine = true;
                    tcs.SetResult(x.Result);
                }
                engineResponse = x.Result;
            }, TaskContinuationOptions.ExecuteSynchronously);

            // Runs once both probes finish. If neither succeeded, the engine's LoginResult is
            // returned and useEngine is left unchanged; for example, when both the cloud and the
            // engine fail, the caller sees the engine's failure.
            Task.WhenAll(new[] { cloudValidation, engineValidation }).ContinueWith(x =>
            {
                if (sentResponse.IsFirstRequest())
                {
                    tcs.SetResult(engineResponse);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);

            return tcs.Task;
        }

        bool UseCloud
        {
            // Based on stored preferences, not on the last validation, so Login can reach a
            // different server than the one ValidateServerName picked until the preference
            // changes.
            get { return _cloudSiteCodeProvider.HasValidSiteCode; }
        }

        public void SaveAsUsersServer(string serverName)
        {
            if (useEngine)
            {
                _engine.SaveAsUsersServer(serverName);
            }
            else
            {
                _cloud.SaveAsUsersServer(serverName);
            }
        }
    }
}
