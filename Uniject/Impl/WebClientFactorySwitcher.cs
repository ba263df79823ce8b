/*
 * Routes every web client request to one of two factories, deciding on each call from the
 * "WebProxy" preference. When that preference is null or empty, the Unity WWW-based factory is
 * used; otherwise the .NET-based one is used. Because the check repeats per call, changing the
 * preference affects the next request without rebuilding the switcher.
 */
using Imagine.Interface.Primitives;
using System.Collections.Generic;
using UnityEngine;

namespace Uniject.Impl {
	public class WebClientFactorySwitcher : IWebClientFactory {
		private readonly IPreferences _preferences;
		private readonly UnityWebClientFactory _unityWebClientFactory;
		private readonly NetWebClientFactory _netWebClientFactory;

		public WebClientFactorySwitcher(IPreferences preferences, UnityWebClientFactory unityWebClientFactory, NetWebClientFactory netWebClientFactory)
		{
			_preferences = preferences;
			_unityWebClientFactory = unityWebClientFactory;
			_netWebClientFactory = netWebClientFactory;
		}

		/// <summary>
		/// Returns true when no web proxy is configured, which selects the Unity factory.
		/// </summary>
		private bool IsSpecialProxy()
		{
			return string.IsNullOrEmpty(_preferences.GetString("WebProxy"));
		}

		public IWebClient Create(string url, CallFlags callFlags = CallFlags.None)
		{
			if (IsSpecialProxy())
			{
				return _unityWebClientFactory.Create(url, callFlags);
			}

			return _netWebClientFactory.Create(url, callFlags);
		}

		public IWebClient Create(string url, byte[] postData, Dictionary<string, string> headers, CallFlags extraActions = CallFlags.None)
		{
			if (IsSpecialProxy())
			{
				return _unityWebClientFactory.Create(url, postData, headers, extraActions);
			}

			return _netWebClientFactory.Create(url, postData, headers, extraActions);
		}

		/// <summary>
		/// When a proxy is set, this goes to NetWebClientFactory, whose bundle client throws
		/// NotSupportedException.
		/// </summary>
		public IWebClient CreateBundleClient(string url)
		{
			if (IsSpecialProxy())
			{
				return _unityWebClientFactory.CreateBundleClient(url);
			}

			return _netWebClientFactory.CreateBundleClient(url);
		}
	}
}
