/*
 * Loads single sign-on settings from the engine and caches them for later queries. Outside the
 * cloud, Intialize sends one SingleSignOnDetailsRequest to the address stored under the
 * EngineAddress preference. It returns a task that completes when the engine replies or fails. In
 * the cloud it clears the cached values and returns no task. Successful replies fill the
 * dispatcher page, realm and enabled flag that GetRedirectUrl and IsSingleSignOnEnabled read, so
 * those two reflect the last successful load.
 */
using System;
using Agatha.Common;
using Imagine.Activities;
using QuaviTix.Tasks;
using Imagine.Framework;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Services.RequestsAndResponses;
using Uniject;

namespace Assets.Source
{
    public class SingleSignOnDetails : ISingleSignOnDetails
    {
        /// <summary>
        /// Completion source of the load in flight; Intialize refuses to start another load while
        /// its task is still incomplete.
        /// </summary>
        private TaskCompletionSource<SingleSignOnDetailsResult> _tcs;

        private readonly IEngineProxy _engineProxy;
        private readonly IApplication _application;
        private readonly ILogger _logger;
        private readonly IPreferences _preferences;
        private readonly ICloudDetector _cloudDetector;

        /// <summary>
        /// Written only when the engine returns a response, so a failed or empty load keeps the
        /// previous values.
        /// </summary>
        private string _dispatcherPage;
        private string _realm;
        private bool _isSsoEnabled;

        public SingleSignOnDetails(IEngineProxy engineProxy, IApplication application, ILogger logger, IPreferences preferences, ICloudDetector cloudDetector)
        {
            _engineProxy = engineProxy;
            _application = application;
            _logger = logger;
            _preferences = preferences;
            _cloudDetector = cloudDetector;
        }

        public string GetRedirectUrl()
        {
            // With dispatcher page D and realm R this gives D?realm=R; before any successful load
            // both are null, and the result is just ?realm=.
            return _dispatcherPage + "?realm="+ _realm;
        }
        public bool IsSingleSignOnEnabled()
        {
            return _isSsoEnabled;
        }

        public Task<SingleSignOnDetailsResult> Intialize()
        {
            if (_tcs != null && !_tcs.Task.IsCompleted)
                throw new InvalidOperationException("Previous SSO Settings task is not complete");

            if (!_cloudDetector.UseCloud)
                return LoadEngineSsoSettings(_preferences.GetString("EngineAddress"));

            // Cloud mode clears all cached settings and returns null, not a task, so callers must
            // check for null before waiting on the result.
            _dispatcherPage = null;
            _realm = null;
            _isSsoEnabled = false;
            return null;
        }
        private Task<SingleSignOnDetailsResult> LoadEngineSsoSettings(string engineAddress)
        {
            _tcs = new TaskCompletionSource<SingleSignOnDetailsResult>();

            try
            {
                // The server name is set before the reachability check, so it changes even when no
                // request is sent.
                _engineProxy.ServerName = engineAddress;

                // With no network the throw lands in the catch below, which completes the task
                // with a null result.
                if (_application.InternetReachability == NetworkReachability.NotReachable)
                    throw new NoNetworkConnection();

                _logger.InfoFormat("Requesting information about single sign on  details.");
                _engineProxy.ProcessRequest(new Request[]
                {
                    new SingleSignOnDetailsRequest()
                },
                responses =>
                {
                    var response = responses.Get<SingleSignOnDetailsResponse>();
                    if (response != null)
                    {
                        _isSsoEnabled = response.SsoEnabled;
                        _dispatcherPage = response.DispatcherPageUrl;
                        _realm = response.Realm;
                        _tcs.SetResult(new SingleSignOnDetailsResult()
                        {
                            DispatcherPage = response.DispatcherPageUrl,
                            Realm = response.Realm,
                            SettingsLoaded = true,
                            SsoEnabled = response.SsoEnabled
                        });
                    }
                    else
                    {
                        // A reply without this response type still completes the task, with
                        // SettingsLoaded false and the cached values left untouched.
                        _tcs.SetResult(new SingleSignOnDetailsResult()
                        {
                            SettingsLoaded = false,
                        });
                    }
                },
                    ex =>
                    {
                        _logger.Info("Issue getting SSO details from the engine. Assuming that SSO is not setup and will disable Service provided Logins until next login. This message applies only when SSO is enabled.");
                        _tcs.SetResult(new SingleSignOnDetailsResult()
                        {
                            SettingsLoaded = false,
                        });
                    });
            }
            catch (Exception ex)
            {
                _tcs.SetResult(null);
                _logger.Debug("ProcessRequest exception: " + ex.Message + ", stack: " + ex.StackTrace);
            }

            return _tcs.Task;
        }
    }

}
