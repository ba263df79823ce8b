/*
 * Supplies the Spanish-language settings for a product: a fixed table of translated interface
 * strings, the language value, the loading screen kind, a material path, and pause-screen element
 * names built by putting the "Esp_" prefix before a base name. The one asynchronous method looks
 * up two media sets, the global one and a Spanish one, through a task queue. Once both lookups
 * finish, it adds the global records to the Spanish set and completes the returned task with that
 * set, or with an exception if either lookup did not produce a set.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;

namespace Imagine.Activities
{
	internal class SpanishConfiguration : ProductConfiguration
	{
		private const string SpanishPrefix = "Esp_";

		/// <summary>
		/// The table is static, so every instance shares it; the "{0}" in the version entry is a
		/// format placeholder for the version text.
		/// </summary>
		private static readonly Dictionary<LanguageString, string> _translations =
			new Dictionary<LanguageString, string>
			{
				{LanguageString.Loading, ("Cargando...")},
				{LanguageString.Connecting, ("Conectando...")},
				{LanguageString.Version, ("versión {0}")},
				{
					LanguageString.SplashScreenConnectingText,
					"Conectando a su servidor de Lumora Academia"
				},
				{
					LanguageString.WelcomeScreenLoadingTextLoading, "Cargando información..."
				},
				{
					LanguageString.WelcomeScreenLoadingTextLoadingAudio, "Descargando audio..."
				},
				{
					LanguageString.WelcomeScreenLoadingTextLoadingImages,
					"Descargando imágenes..."
				},
				{
					LanguageString.WelcomeScreenLoadingTextLoadingVideo, "Descargando video..."
				},
				{
					LanguageString.WelcomeScreenLoadingTextLoadingMedia, "Descargando multimedia..."
				}
			};

		protected override Dictionary<LanguageString, string> Translations
		{
			get { return _translations; }
		}

		public override QuaviTix.Language L2
		{
			get { return QuaviTix.Language.Spanish; }
		}

		public override LoadingScreenType LoadingScreenType
		{
			get { return LoadingScreenType.WirtEcld001Loader; }
		}

		public override string EndOfSessionMaterialPath
		{
			get { return "Materials/EspEndOfSessionScreenMaterial"; }
		}

		/// <summary>
		/// Each pause-screen name is the base name with the Spanish prefix, e.g.
		/// "Esp_PauseScreen_troubleshoot".
		/// </summary>
		public override string PauseScreenTroubleshootName
		{
			get { return SpanishPrefix + "PauseScreen_troubleshoot"; }
		}

		public override string PauseScreenSendButtonName
		{
			get { return SpanishPrefix + "PauseScreen_send"; }
		}

		public override string PauseScreenRetryButtonName
		{
			get { return SpanishPrefix + "PauseScreen_retry"; }
		}

		public override string PauseScreenExitButtonName
		{
			get { return SpanishPrefix + "PauseScreen_exit"; }
		}

		public override string PauseScreenContinueButtonName
		{
			get { return SpanishPrefix + "PauseScreen_continue"; }
		}

		public override string PauseScreenExitTextName
		{
			get { return SpanishPrefix + "PauseScreen_Exit_Text"; }
		}

		public override string PauseScreenAreYouSureTextName
		{
			get { return SpanishPrefix + "PauseScreen_Are_You_Sure"; }
		}

		public override string PauseScreenYesButtonName
		{
			get { return SpanishPrefix + "PauseScreen_Yes_Button"; }
		}

		public override string PauseScreenNoButtonName
		{
			get { return SpanishPrefix + "PauseScreen_No_Button"; }
		}

		/// <summary>
		/// The expand and hide buttons use the base class names without the Spanish prefix.
		/// </summary>
		public override string PauseScreenExpandButtonName
		{
			get { return BaseExpandButtonName; }
		}

		public override string PauseScreenHideButtonName
		{
			get { return BaseHideButtonName; }
		}

		public override Task<IMediaSet> GetGlobalMediaSetForProduct(
			MediaSetFactory mediaSetFactory)
		{
			var taskCompletionSource = new TaskCompletionSource<IMediaSet>();
			var queue = new TaskQueue();

			// Get Global media set
			IMediaSet mediaSetGlobal = null;
			// The continuation runs only when the lookup succeeds, so a faulted or cancelled
			// lookup leaves the variable null, and the null check below turns that into an
			// exception.
			queue.Add(
				mediaSetFactory.LookupMedia("MediaSetGlobal", 0, false)
					.ContinueWith(
						task => mediaSetGlobal = task.Result,
						TaskContinuationOptions.OnlyOnRanToCompletion));

			// Get Spanish environment media set
			IMediaSet mediaSetEspanol = null;
			queue.Add(mediaSetFactory.LookupMedia("MediaSetGlobalEspanol", 0, false)
				.ContinueWith(
					task => mediaSetEspanol = task.Result,
					TaskContinuationOptions.OnlyOnRanToCompletion));

			// Runs once every queued lookup has finished; a failed lookup or merge completes the
			// returned task with an exception.
			queue.ContinueWith(
				task =>
				{
					try
					{
						// If either set is still null, the exception carries the queue task's
						// exception, if any, as its inner exception.
						if (mediaSetGlobal == null || mediaSetEspanol == null)
							throw new InvalidOperationException("Media set lookup failed.", task.Exception);
						// Combine the two
						mediaSetEspanol.AddMediaRecords(mediaSetGlobal.GetMediaRecords());
						taskCompletionSource.SetResult(mediaSetEspanol);
					}
					catch (Exception e)
					{
						taskCompletionSource.SetException(e);
					}
				},
				TaskContinuationOptions.None);

			// This is called after both lookups and the continuation have been registered with the
			// queue.
			queue.DoneCollectingTasks();
			return taskCompletionSource.Task;
		}
	}
}
