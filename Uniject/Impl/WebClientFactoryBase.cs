/*
 * Turns a URL and a set of CallFlags into a web client, leaving only the final transport-specific
 * construction to subclasses. RetryOnError takes precedence over Cached, and each of those wraps
 * the request in a retrying or caching client that receives this factory. Only when neither flag
 * is set is a plain client built, with a timeout chosen by flag. WatchProgress can combine with
 * any of the three: it attaches network event reporting to whichever client results.
 */
using System;
using System.Collections.Generic;
using Assets.Plugins.Uniject.Implementation;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
	/// <summary>
	/// General web client factory, where web requests can be done simple or complex manner. 
	/// </summary>
    public abstract class WebClientFactoryBase : IWebClientFactory
    {
		/// <summary>
		/// Used to store received data from the web as cache.
		/// </summary>
        private readonly ICacheContainer _cacheContainer;

		/// <summary>
		/// Supplies the timeout values, read by preference key on each plain-client creation.
		/// </summary>
		private readonly IPreferences _preferences;
        private readonly Imagine.Interface.Framework.INetworkEvents _networkEvents;

		/// <summary>
		/// Handles the gap between requests for circumstances such as retrying.
		/// </summary>
       	private readonly IDelayHandler _delayHandler;

		/// <summary>
		/// Subclass hook for the plain, unwrapped client. The base class has already resolved the
		/// timeout in seconds and the self-cleanup flag.
		/// </summary>
		public abstract IWebClient CreateClient(string url, byte[] postData, Dictionary<string, string> headers, float timeout, bool selfCleanup);
		public abstract IWebClient CreateBundleClient(string url);

        protected WebClientFactoryBase(ICacheContainer cacheContainer, IPreferences preferences, 
			Imagine.Interface.Framework.INetworkEvents networkEvents, IDelayHandler delayHandler)
        {
            _cacheContainer = cacheContainer;
			_preferences = preferences;
            _networkEvents = networkEvents;
			_delayHandler = delayHandler;
        }

		/// <summary>
		/// Convenience overload with no post data and no headers.
		/// </summary>
		public IWebClient Create(string url, CallFlags callFlags = CallFlags.None)
		{
			return this.Create(url, null, null, callFlags);
		}

		/// <summary>
		/// Creates a new IWebClient of specified flags.
		/// </summary>
		public IWebClient Create(string url, byte[] postData, Dictionary<string, string> headers, CallFlags extraActions = CallFlags.None)
		{
			IWebClient client;
			string fixedUrl = this.FixUrl(url);
			// The wrapper receives the flags with RetryOnError and WatchProgress removed. Progress
			// reporting is attached once, further down, to the wrapper itself.
			if ((extraActions & CallFlags.RetryOnError) == CallFlags.RetryOnError)
			{
				client = new UnityRetryingWebClient(this, _delayHandler, fixedUrl, postData, headers, extraActions & ~(CallFlags.RetryOnError | CallFlags.WatchProgress));
			}
            else if ((extraActions & CallFlags.Cached) == CallFlags.Cached)
            {
                client = new UnityCachingWebClient(this, _cacheContainer, fixedUrl, extraActions & ~(CallFlags.Cached | CallFlags.WatchProgress));
            }
            else
            {
                string timeoutPreference;
                // LongTimeout wins when both timeout flags are set. For example, LongTimeout
                // combined with ShortTimeout reads "Network.Request.LongTimeout".
                if ((extraActions & CallFlags.LongTimeout) == CallFlags.LongTimeout)
                {
                    timeoutPreference = "Network.Request.LongTimeout";
                }
                else if ((extraActions & CallFlags.ShortTimeout) == CallFlags.ShortTimeout)
                {
                    timeoutPreference = "Network.Request.ShortTimeout";
                }
                else
                {
                    timeoutPreference = "Network.Request.Timeout";
                }
                float timeout = _preferences.GetFloat(timeoutPreference);
                bool selfCleanup = (extraActions & CallFlags.SelfCleanup) == CallFlags.SelfCleanup;

                client = CreateClient(fixedUrl, postData, headers, timeout, selfCleanup);
            }

            // Progress is read lazily through the closure, so the reported progress always
            // reflects the client's current state.
            if ((extraActions & CallFlags.WatchProgress) == CallFlags.WatchProgress)
			{
				var requestInfo = new RequestInfoAutoProgress();
				requestInfo.FetchType = NetworkFetchType.Request;
				requestInfo.Size = 1024;
				requestInfo.Url = fixedUrl;
				requestInfo.GetProgress = () => { return client.Progress; };

				client.OnStart += (object sender, WebClientArgs args) =>
				{
					_networkEvents.StartedFetching(args.Url, requestInfo);
				};

				client.OnSuccess += (object sender, WebClientArgs args) =>
				{
					_networkEvents.Success(args.Url);
				};

				client.OnFailure += (object sender, WebClientArgs args) =>
				{
					_networkEvents.Failure(args.Url);
				};

				// Only retrying clients also report each retry to the network events.
				if (client is IRetryingWebClient)
				{
					((IRetryingWebClient)client).OnRetry += (object sender, WebClientArgs args) =>
					{
						_networkEvents.Retrying(args.Url);
					};
				}
            }
			return client;
		}

		/// <summary>
		/// Replaces every backslash with a forward slash, so "a\b\c" becomes "a/b/c".
		/// </summary>
		private string FixUrl(string url)
		{
			return url.Replace("\\", "/");
		}
	}
}
