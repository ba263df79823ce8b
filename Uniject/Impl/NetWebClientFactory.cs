/*
 * Web client factory that creates NetWebClient instances. The flag handling, timeout selection and
 * progress hookup all come from WebClientFactoryBase; this class only supplies the final client,
 * built from the URL, post data, headers, preferences and logger.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using System;
using System.Collections.Generic;

namespace Uniject.Impl {
	public class NetWebClientFactory : WebClientFactoryBase {
		private readonly IPreferences _preferences;
		private readonly ILogger _logger;

		public NetWebClientFactory(ICacheContainer cacheContainer, IPreferences preferences, INetworkEvents networkEvents, ILogger logger, IDelayHandler delayHandler) : base(cacheContainer, preferences, networkEvents, delayHandler)
		{
			_preferences = preferences;
			_logger = logger;
		}

		public override IWebClient CreateClient(string url, byte[] postData, Dictionary<string, string> headers, float timeout, bool selfCleanup)
		{
			return new NetWebClient(url, postData, headers, _preferences, _logger);
		}
		public override IWebClient CreateBundleClient(string url)
		{
			// Bundle downloads have no implementation here and always throw NotSupportedException.
			throw new NotSupportedException();
		}
	}
}
