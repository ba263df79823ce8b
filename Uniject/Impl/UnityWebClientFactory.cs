/*
 * Web client factory that builds UnityWebClient instances, each attached to a new game object from
 * the game object factory. Ordinary requests receive the timeout and self-cleanup choice computed
 * by WebClientFactoryBase, while bundle downloads go through Unity's WWW download cache.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Uniject.Impl {
	public class UnityWebClientFactory : WebClientFactoryBase {

		private readonly IGameObjectFactory _gameObjectFactory;
		private readonly IPreferences _preferences;
		private readonly ILogger _logger;

		public UnityWebClientFactory(IGameObjectFactory gameObjectFactory, ICacheContainer cacheContainer,
			INetworkEvents networkEvents, IPreferences preferences, ILogger logger, IDelayHandler delayHandler) : base(cacheContainer, preferences, networkEvents, delayHandler)
		{
			_gameObjectFactory = gameObjectFactory;
			_preferences = preferences;
			_logger = logger;
		}

		/// <summary>
		/// Bundle requests skip the base class flag handling, so their timeout always comes from
		/// the default Network.Request.Timeout preference.
		/// </summary>
		public override IWebClient CreateBundleClient (string url)
		{
			float requestTimeout = _preferences.GetFloat ("Network.Request.Timeout");
			// The version passed to LoadFromCacheOrDownload; a cached bundle is matched against it
			// for the same URL.
			const int version = 0;
			_logger.Debug ("Using LoadFromCacheOrDownload");
			return new UnityWebClient (_gameObjectFactory.Create(false),
				WWW.LoadFromCacheOrDownload (url, version), true, requestTimeout, false);
		}

		public override IWebClient CreateClient (string url, byte[] postData, Dictionary<string, string> headers, float timeout, bool selfCleanup)
		{
			return new UnityWebClient(_gameObjectFactory.Create(false), url, postData, headers, timeout, selfCleanup);
		}
	}
}
