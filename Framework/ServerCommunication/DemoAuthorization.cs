/*
 * Checks a demo activation code by posting it as JSON to a fixed authorisation endpoint and
 * turning the HTTP outcome into a bool. It logs either the success or the failure's status and
 * details.
 */
using System.Collections.Generic;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    public class DemoAuthorization : IDemoAuthorization
    {
        private const string DemoAuthorizationUrl = "http://demo-authorizer.example/api/code";

        private readonly IRestClientFactory _restClientFactory;
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private readonly ILogger _logger;

        public DemoAuthorization(IRestClientFactory restClientFactory, IDynamicDataProvider dynamicDataProvider, ILogger logger)
        {
            _restClientFactory = restClientFactory;
            _dynamicDataProvider = dynamicDataProvider;
            _logger = logger;
        }

        public Task<bool> ValidateCode(string code)
        {
            var headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };
            
            // The code is upper-cased before serialising, so abc and ABC are sent the same. A null
            // code throws NullReferenceException here, before any request is made.
            string requestObject = _dynamicDataProvider.GetJson(code.ToUpper());
            var client = _restClientFactory.Create(HttpVerb.POST, DemoAuthorizationUrl, requestObject, headers);

            return client.Execute().ContinueWith(x => VerifyResult(x.Result), TaskContinuationOptions.ExecuteSynchronously);
        }

        private bool VerifyResult(RestResponse response)
        {
            // Any non-success status, whatever its code, counts as invalid; the response body is
            // not inspected.
            var isValid = false;
            if (response.IsSuccess)
            {
                _logger.Info("Activated device for demo mode");
                isValid = true;
            }
            else
            {
                _logger.InfoFormat("Error trying to activate device for demo mode Code: {0} and Message: {1}", response.StatusCode, response.ErrorDetails);
            }

            return isValid;
        }
    }
}
