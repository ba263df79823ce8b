/*
 * Wraps each REST client from an inner factory so that, before it runs a request, the age of the
 * shared OAuth token is checked and the token may be refreshed. The factory hands every wrapper
 * the same token info and providers, plus the inner factory, which the wrapper reuses to build the
 * token POST. Execute picks one of three paths by token age. A refresh writes new token values
 * back into the shared token info through ParseJson.
 */
using System;
using System.Collections.Generic;

using QuaviTix.Tasks;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
	public class TokenRefreshingRestClientFactory : IRestClientFactory
	{
		private readonly IOAuthTokenInfo _oAuthTokenInfo;
		private readonly IRestClientFactory _restClientFactory;
		private readonly ICloudUrlProvider _cloudUrlProvider;
		private readonly ICloudClientIdProvider _cloudClientIdProvider;

		public TokenRefreshingRestClientFactory(IOAuthTokenInfo oAuthTokenInfo, IRestClientFactory restClientFactory,
		                                        ICloudUrlProvider cloudUrlProvider, ICloudClientIdProvider cloudClientIdProvider)
		{
			_oAuthTokenInfo = oAuthTokenInfo;
			_restClientFactory = restClientFactory;
			_cloudUrlProvider = cloudUrlProvider;
			_cloudClientIdProvider = cloudClientIdProvider;
		}

		public IRestClient Create(HttpVerb httpVerb, string uri, byte[] requestBody, Dictionary<string, string> headers)
		{
			return new TokenRefreshingRestClient(
				_restClientFactory.Create(httpVerb, uri, requestBody, headers),
				_oAuthTokenInfo,
				_restClientFactory,
				_cloudUrlProvider,
				_cloudClientIdProvider);
		}

		/// <summary>
		/// Url, HttpVerb, RequestBody and AddHeader pass straight through to the wrapped client;
		/// only Execute adds behaviour.
		/// </summary>
		private class TokenRefreshingRestClient : IRestClient
		{
			private readonly IRestClient _restClient;
			private readonly IOAuthTokenInfo _oAuthTokenInfo;
			private readonly IRestClientFactory _restClientFactory;
			private readonly ICloudUrlProvider _cloudUrlProvider;
			private readonly ICloudClientIdProvider _cloudClientIdProvider;

			public TokenRefreshingRestClient(IRestClient restClient, IOAuthTokenInfo oAuthTokenInfo, IRestClientFactory restClientFactory,
				ICloudUrlProvider cloudUrlProvider, ICloudClientIdProvider cloudClientIdProvider)
			{
				_restClient = restClient;
				_oAuthTokenInfo = oAuthTokenInfo;
				_restClientFactory = restClientFactory;
				_cloudUrlProvider = cloudUrlProvider;
				_cloudClientIdProvider = cloudClientIdProvider;
			}

			public string Url
			{
				get { return _restClient.Url; }
				set { _restClient.Url = value; }
			}

			public HttpVerb HttpVerb
			{
				get { return _restClient.HttpVerb; }
				set { _restClient.HttpVerb = value; }
			}

			public byte[] RequestBody
			{
				get { return _restClient.RequestBody; }
				set { _restClient.RequestBody = value; }
			}

			public void AddHeader(string name, string value)
			{
				_restClient.AddHeader(name, value);
			}

			/// <summary>
			/// The token POST is built with the inner factory, so it is not itself wrapped. On a
			/// success response the new token is parsed into the shared info; otherwise that info
			/// is left unchanged.
			/// </summary>
			private Task RefreshToken()
			{
				// The body is form-encoded, as the header below declares; both are
				// sent as shown.
				var requestBody = string.Format("grant_type=refresh_token&refresh_token={0}&client_id={1}", _oAuthTokenInfo.RefreshToken, _cloudClientIdProvider.Id);

				// client_secret is appended only when a secret is configured.
				if(_cloudClientIdProvider.Secret != null)
					requestBody = requestBody + string.Format("&client_secret={0}", _cloudClientIdProvider.Secret);

				// A relative path starting with "/" replaces any path on ManagerApi, so the
				// request always goes to host/token.
				var tokenUrl = new Uri(_cloudUrlProvider.ManagerApi, "/token").ToString();

				var refreshTokenHeaders = new Dictionary<string, string>
				{
					{ "Content-Type", "application/x-www-form-urlencoded" }
				};

				var refreshTokenRestClient = _restClientFactory.Create(HttpVerb.POST, tokenUrl, System.Text.Encoding.UTF8.GetBytes(requestBody), refreshTokenHeaders);

				return refreshTokenRestClient
							.Execute()
							.ContinueWith(response =>
								{
									if(response.Result.IsSuccess)
										_oAuthTokenInfo.ParseJson(response.Result.Content);
								},
							              TaskContinuationOptions.ExecuteSynchronously);
				
			}



			public Task<RestResponse> Execute()
			{
				TaskCompletionSource<RestResponse> tcs = new TaskCompletionSource<RestResponse>();

				// Without a refresh token there is nothing to refresh, so the request runs at
				// once.
				if(string.IsNullOrEmpty(_oAuthTokenInfo.RefreshToken))
				{
					_restClient
						.Execute()
						.ContinueWith(originalResponse =>
							{
								tcs.SetResult(originalResponse.Result);
							}, TaskContinuationOptions.ExecuteSynchronously);

					return tcs.Task;
				}

				// With ExpiresIn at 3600 s, an age of 4000 s refreshes first and then sends. An
				// age of 2000 s (past the 1800 s half) starts a refresh and sends without waiting.
				// An age of 1000 s just sends.
				var now = DateTime.Now;
				var currentExpiration = now - _oAuthTokenInfo.IssueTime;
				var expiresIn = _oAuthTokenInfo.ExpiresIn;

				if(currentExpiration > expiresIn)
				{
					// The original request starts only after the refresh task completes, whether
					// or not the refresh succeeded.
					RefreshToken().ContinueWith(refreshResponse =>
						{
							_restClient
								.Execute()
								.ContinueWith(originalResponse =>
									{
										tcs.SetResult(originalResponse.Result);
									}, TaskContinuationOptions.ExecuteSynchronously);

						}, TaskContinuationOptions.ExecuteSynchronously);
				}
				else if(currentExpiration > expiresIn.Half())
				{
					// This refresh is not awaited, so the request runs alongside it.
					RefreshToken();

					_restClient
						.Execute()
						.ContinueWith(originalResponse =>
							{
								tcs.SetResult(originalResponse.Result);
							}, TaskContinuationOptions.ExecuteSynchronously);
				}
				else
				{
					_restClient
						.Execute()
						.ContinueWith(originalResponse =>
							{
								tcs.SetResult(originalResponse.Result);
							}, TaskContinuationOptions.ExecuteSynchronously);
				}

				return tcs.Task;
			}
		}
	}
}
