/*
 * Turns the event-based EngineLogin into task-returning login calls for the engine server. Login
 * and LoginWithToken share one pending TaskCompletionSource. While it is incomplete, a second call
 * gets the same task back and its arguments are ignored. Otherwise a new source is created, the
 * completion and failure handlers are attached, and the engine login starts against the address
 * stored under the EngineAddress preference. Whichever handler fires first detaches both and
 * completes the task.
 */
using System;
using Imagine.Activities;
using QuaviTix.Tasks;
using Imagine.Interface.Enum;
using Imagine.Interface.Primitives;

namespace Imagine.Framework
{
    public class EngineLoginAdapter : IServerLogin
    {
        private readonly EngineLogin _engineLogin;
        private readonly IPreferences _preferences;
        /// <summary>
        /// Result of the current login; null before the first call and after an argument error.
        /// </summary>
        private TaskCompletionSource<LoginResult> _tcs;

        public EngineLoginAdapter(EngineLogin engineLogin, IPreferences preferences)
        {
            _engineLogin = engineLogin;
            _preferences = preferences;
        }

        public Task<LoginResult> Login(string login, string password, LoginType loginType)
        {
            // While a login is pending, the same task is returned and these arguments are
            // discarded, so a retry with different credentials must wait for it to finish.
            if (_tcs != null && !(_tcs.Task.IsCompleted))
            {
                return _tcs.Task;
            }

            _tcs = new TaskCompletionSource<LoginResult>();

            // Handlers are attached before the engine call so that a completion raised during that
            // call still reaches them.
            WireUpLoginComplete();

            if (loginType == LoginType.StudentOrTeacher)
            {
                _engineLogin.LoginStudentOrTeacher(login, password, _preferences.GetString("EngineAddress"));
            }
            else if (loginType == LoginType.Teacher)
            {
                _engineLogin.LoginTeacher(login, password, _preferences.GetString("EngineAddress"));
            }
            else if (loginType == LoginType.StudentAccountName)
            {
                _engineLogin.LoginStudentAccountName(login, password, _preferences.GetString("EngineAddress"));
            }
            else
            {
                // Handlers are removed and the source is cleared so the next call can start a new login.
                UnwireLoginComplete();
                _tcs = null;
                throw new ArgumentException("Unknown login type");
            }

            return _tcs.Task;
        }

        private void WireUpLoginComplete()
        {
            _engineLogin.LoginComplete += EngineLoginOnLoginComplete;
            _engineLogin.LoginFailed += EngineLoginOnLoginFailed;
        }

        private void UnwireLoginComplete()
        {
            _engineLogin.LoginComplete -= EngineLoginOnLoginComplete;
            _engineLogin.LoginFailed -= EngineLoginOnLoginFailed;
        }

        public Task<LoginResult> ValidateServerName(string serverName)
        {
            // Passes straight through without touching the pending login source or the handlers.
            return _engineLogin.Ping(serverName);
        }

        private void EngineLoginOnLoginComplete(object sender, LoginResultEventArgs loginResultEventArgs)
        {
            UnwireLoginComplete();
            // A successful result takes the login type, message id, message args and token from
            // the event args.
            _tcs.SetResult(new LoginResult(true, loginResultEventArgs.LoginType, 
                                           loginResultEventArgs.MessageId, loginResultEventArgs.MessageArgs,
                                           loginResultEventArgs.Token));
        }

        private void EngineLoginOnLoginFailed(object sender, LoginResultEventArgs loginResultEventArgs)
        {
            UnwireLoginComplete();
            // Failures never carry a token, and the login type is set to its default value.
            _tcs.SetResult(new LoginResult(false, default(LoginType), loginResultEventArgs.MessageId, loginResultEventArgs.MessageArgs, null));
        }

        public Task<LoginResult> LoginWithToken(string token, string tokenSignature, LoginType loginType)
        {
            if (_tcs != null && !(_tcs.Task.IsCompleted))
            {
                return _tcs.Task;
            }

            _tcs = new TaskCompletionSource<LoginResult>();

            WireUpLoginComplete();

            // A null token throws after the handler wiring is undone, the same way an unknown
            // login type does in Login; tokenSignature isn't checked.
            if (token != null)
            {
                _engineLogin.LoginWithToken(token, tokenSignature, loginType, _preferences.GetString("EngineAddress"));
            }
            else
            {
                UnwireLoginComplete();
                _tcs = null;
                throw new ArgumentException("Invalid token passed in!");
            }

            return _tcs.Task;
        }

        public void SaveAsUsersServer(string serverName)
        {
            // Removing CloudSiteCode makes PreferencesCloudSiteCodeProvider report no valid site
            // code, which sends later EngineOrCloudDetector logins to the engine.
            _preferences.SetString("EngineAddress", serverName);
            _preferences.DeleteKey("CloudSiteCode");
        }
    }
}
