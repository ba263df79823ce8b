/*
 * Adds the current OAuth access token to each request before passing it to the inner factory. Web
 * player and Chromebook builds append the token as an access_token query parameter, while other
 * platforms send an Authorization bearer header. With no token, the request passes through
 * unchanged apart from the copied headers.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    public class OAuthAuthenticatedRestClientFactory : IRestClientFactory
    {
        private readonly IRestClientFactory _restClientFactory;
        private readonly IOAuthTokenInfo _authInfo;
        private readonly IApplication _application;

        public OAuthAuthenticatedRestClientFactory(IRestClientFactory restClientFactory, IOAuthTokenInfo authInfo, IApplication application)
        {
            _restClientFactory = restClientFactory;
            _authInfo = authInfo;
            _application = application;
        }

        public IRestClient Create(HttpVerb httpVerb, String uri, Byte[] requestBody, Dictionary<String, String> headers)
        {
            // The headers are copied so that adding Authorization never changes the caller's
            // dictionary.
            var myHeaders = (headers == null
                                 ? new Dictionary<String, String>()
                                 : new Dictionary<String, String>(headers));

            if (!String.IsNullOrEmpty(_authInfo.AccessToken))
            {
                if (_application.IsWebPlayer || _application.IsChromeBook)
                {
                    // The separator depends on whether a query string already exists: "/api/items"
                    // becomes "/api/items?access_token=T", and "/api/items?page=2" becomes
                    // "/api/items?page=2&access_token=T".
                    uri += (uri.Contains("?") ? "&" : "?");
                    uri = uri + "access_token=" + _authInfo.AccessToken;
                }
                else
                {
                    // Dictionary.Add throws if the caller already supplied an Authorization
                    // header.
                    myHeaders.Add("Authorization", "bearer " + _authInfo.AccessToken);
                }
            }

            return _restClientFactory.Create(httpVerb, uri, requestBody, myHeaders);
        }
    }
}
