/*
 * Decorates another REST client factory. Each Create call passes its four arguments unchanged to
 * the inner factory. The client that comes back is wrapped in a UnityJsonWrappedRestClient, which
 * also gets the shared dynamic data provider. Factories like this can be stacked, so the order of
 * wrapping decides which layer sees the request first.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;

namespace Assets.Source.Framework.ServerCommunication
{
    public class JsonWrappingRestClientFactory : IRestClientFactory
    {
        private readonly IRestClientFactory _restClientFactory;
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public JsonWrappingRestClientFactory(IRestClientFactory restClientFactory, IDynamicDataProvider dynamicDataProvider)
        {
            _restClientFactory = restClientFactory;
            _dynamicDataProvider = dynamicDataProvider;
        }

        public IRestClient Create(HttpVerb httpVerb, string uri, Byte[] requestBody, Dictionary<String, String> headers)
        {
            IRestClient restClient = _restClientFactory.Create(httpVerb, uri, requestBody, headers);
            return new Plugins.Uniject.Cloud.UnityJsonWrappedRestClient(restClient, _dynamicDataProvider);
        }
    }
}
