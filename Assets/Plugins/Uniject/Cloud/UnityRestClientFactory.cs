/*
 * Creates a new UnityRestClient for each request, sharing the factory's web client factory and
 * logger, and fills in the verb, URL, body and headers. Headers are copied one by one through
 * AddHeader, so later edits to the dictionary passed in do not reach the client. A null dictionary
 * or null body leaves the client with no headers or no body.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Assets.Plugins.Uniject.Cloud
{
    public class UnityRestClientFactory : IRestClientFactory
    {
        private readonly IWebClientFactory _webClientFactory;
        private readonly ILogger _logger;

        public UnityRestClientFactory(IWebClientFactory webClientFactory, ILogger logger)
        {
            _webClientFactory = webClientFactory;
            _logger = logger;
        }

        public IRestClient Create(HttpVerb httpVerb, string uri, byte[] requestBody, System.Collections.Generic.Dictionary<string, string> headers)
        {
            // The URL is stored as given; the stamp parameter is added only when Url is read.
            var restClient = new UnityRestClient(_webClientFactory, _logger) { HttpVerb = httpVerb, Url = uri };
            if (requestBody != null)
                restClient.RequestBody = requestBody;

            if (headers != null)
            {
                foreach (var kvp in headers)
                {
                    restClient.AddHeader(kvp.Key, kvp.Value);
                }
            }
            return restClient;
        }
    }
}
