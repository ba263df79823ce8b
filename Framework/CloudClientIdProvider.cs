/*
 * Picks a client id and its paired secret for the running platform from the application's platform
 * flags, and exposes each half through its own property. Each property reads the pair by running
 * the same check chain again, so Id and Secret always come from the same ordered test.
 */
using System.Collections.Generic;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Framework;
using Imagine.Interface.Unity.Framework;

namespace Imagine.Framework
{
	public class CloudClientIdProvider : ICloudClientIdProvider
	{
		private readonly IApplication _application;

		public CloudClientIdProvider(IApplication application)
		{
			_application = application;
		}

		/// <summary>
		/// Checks run in a fixed order and the first true flag wins, so if both IsEditor and
		/// IsAndroid are true, the editor pair is returned. If no flag matches, an
		/// ArgumentException naming the platform is thrown, and reading either property then throws
		/// too.
		/// </summary>
		private KeyValuePair<string, string> GetPlatformId()
		{
			if (_application.IsEditor)
			{
				return new KeyValuePair<string, string>("UnityEditor", "<EDITOR_CLIENT_SECRET>");
			}

			if (_application.IsIPad)
			{
				return new KeyValuePair<string, string>("iPadClient", "<IPAD_CLIENT_SECRET>");
			}

			if (_application.IsChromeBook)
			{
				return new KeyValuePair<string, string>("ChromebookClient", "<CHROMEBOOK_CLIENT_SECRET>");
			}

			if (_application.IsAndroid)
			{
				return new KeyValuePair<string, string>("AndroidClient", "<ANDROID_CLIENT_SECRET>");
			}

			if (_application.IsStandaloneWindows)
			{
				return new KeyValuePair<string, string>("WindowsClient", "<WINDOWS_CLIENT_SECRET>");
			}

			if (_application.IsMetro)
			{
				return new KeyValuePair<string, string>("WinRTClient", "<WINRT_CLIENT_SECRET>");
			}

			if (_application.IsStandaloneOSX)
			{
				return new KeyValuePair<string, string>("OSXClient", "<OSX_CLIENT_SECRET>");
			}

			if (_application.IsWebPlayer)
			{
				return new KeyValuePair<string, string>("UnityWebClient", "<WEBPLAYER_CLIENT_SECRET>");
			}

			if (_application.IsWebGL)
			{
				// WebGL is the only platform paired with a null secret, so Secret returns null
				// there.
				return new KeyValuePair<string, string>("WebGLClient", null);
			}

			throw new System.ArgumentException("No clientid found for unity platform: " + _application.Platform);
		}

		public string Id
		{
			get { return GetPlatformId().Key; }
		}

		public string Secret
		{
			get { return GetPlatformId().Value;}
		}
	}
}
