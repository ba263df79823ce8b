/*
 * Shows a movie through a movie controller as a downloadable sprite. Construction looks up the
 * video record and starts its loader; when loading completes, the movie texture, path and data go
 * to the controller's plugin. IsDownloaded is polled: once the base download is done and the
 * controller can play, the sprite takes the movie's size, moves offscreen and disables itself, a
 * single time. A static counter allows one initialized Video at a time and is released in Dispose.
 * Play starts the sprite and returns a wait event, while the On* methods forward to the
 * controller.
 */
using Imagine.Interface.Factory;
namespace Imagine.Activities.Sprites
{
	using System;
	using QuaviTix.Effects;
	using Imagine.Interface.Event;
	using Imagine.Interface.Framework;
	using Imagine.Interface.Media;
	using Imagine.Interface.Sprites;
	using Uniject;
	using Media;
	using QuaviTix.Extensions;

	public class Video : DownloadableSprite, IVideo
	{
		protected readonly IMovieController MovieController;
		private readonly FlashManager _flashManager;
		private readonly IAudioManager _audioManager;

		private bool _isReady;
		private bool _initialized;

		public Video(
			IMediaSet mediaSet,
			string mediaName,
			ISprite parentSprite,
			IMovieController movieController,
			LayoutManager layoutManager,
			FlashManager flashManager,
			TweenFactory tweenFactory,
			IAudioManager audioManager,
			StateManager stateManager,
			IMediaElementLoaderFactory mediaElementLoaderFactory)
			: base(mediaSet, mediaName, parentSprite, movieController, layoutManager, tweenFactory, stateManager, mediaElementLoaderFactory)
		{
			MovieController = movieController;
			// The controller's play-request and finish events are re-raised as Started and
			// Finished, with this Video as the sender.
			MovieController.MoviePlayRequested += (s, e) => Started.RaiseEvent(this, EventArgs.Empty);
			MovieController.MovieFinished += (s, e) => Finished.RaiseEvent(this, EventArgs.Empty);

			_flashManager = flashManager;
			_audioManager = audioManager;

			var videoRecord = MediaSet.LookupVideo(MediaName);
			MediaElementLoader = MediaElementLoaderFactory.Create(videoRecord);
			MediaElementLoader.LoadCompleted += LoadCompleted;
			MediaElementLoader.Load();

			// The count is shared by all instances, so creating a second Video throws while the
			// first is still counted.
			if (_numInitialized > 0)
				throw new MediaException("A video has already been initialized; it must be disposed before initializing another.");

			_numInitialized++;
			_initialized = true;
		}

		/// <summary>
		/// Shared by every Video: incremented by the constructor and decremented by Dispose.
		/// </summary>
		protected static int _numInitialized = 0; 

		public event EventHandler Started;

		public event EventHandler Finished;

		void IHighlightable.AddToFlashManager()
		{
			_flashManager.StartFlashing(this);
		}

		void IHighlightable.RemoveFromFlashManager()
		{
			_flashManager.StopFlashing(this);
		}

		private void LoadCompleted(object sender, MediaLoadCompletedEventArgs e)
		{
			// The loader reports completion on every later status check too; the movie plugin is
			// made once.
			MediaElementLoader.LoadCompleted -= LoadCompleted;
			VideoElement mediaElement = (VideoElement)e.MediaElement;

			MovieController.InitializePlugin(
				mediaElement.MovieTexture,
				mediaElement.VideoPath,
				mediaElement.Data);
		}

		protected override void Dispose(bool disposing)
		{
			// Only an instance that incremented the count and is not yet marked disposed
			// decrements it.
			if (_initialized && !IsDisposed)
			{
				_numInitialized--;
			}

			base.Dispose(disposing);
		}

		public override bool IsDownloaded
		{
			get 
			{
				bool isDownloaded = base.IsDownloaded;
				if (!isDownloaded)
				{
					return false;
				}

				// _isReady latches, so ReadyCompleted runs at most once however often this is
				// polled.
				if (!_isReady && MovieController != null && MovieController.IsReadyToPlay)
				{
					ReadyCompleted();
					_isReady = true;
				}

				return _isReady;
			}
		}

		private void ReadyCompleted()
		{
			// Writes base.Width and base.Height to skip the overrides below, which would resize
			// the movie to its own size.
			base.Width = MovieController.Width;
			base.Height = MovieController.Height;
			Location = SpriteConstants.OffscreenLocation;

			Disable();
		}

		public override int NaturalWidth
		{
			get { return (int)Width; }
		}

		public override int NaturalHeight
		{
			get { return (int)Height; }
		}

		public override double Width
		{
			get { return base.Width; }
			set
			{
				base.Width = value;
				// Resizes the movie using the current height, with both values truncated to whole
				// numbers.
				MovieController.Resize((int)value, (int)Height);
			}
		}

		public override double Height
		{
			get { return base.Height; }
			set
			{
				base.Height = value;
				MovieController.Resize((int)Width, (int)value);
			}
		}

		public override SpriteType SpriteType
		{
			get { return SpriteType.Video; }
		}

		public bool HasStartBeenCalled { get; set; }

		public bool HasOnStartedBeenCalled { get; set; }

		public int PauseCount { get; set; }

		public bool IsPaused
		{
			// Any positive count counts as paused.
			get { return PauseCount > 0; }
		}

		public bool IsPlaying
		{
			get { return HasStartBeenCalled && !IsPaused && MovieController.IsPlaying; }
		}

		public void OnStart()
		{
			MovieController.Play();
		}

		public void OnStop()
		{
			MovieController.Stop();
		}

		public void OnPause()
		{
			MovieController.Pause();
		}

		public void OnResume()
		{
			MovieController.Resume();
		}

		public IEffect HighlightEffect { get; set; }

		public bool IsHighlighted { get; set; }

		public bool IsFlashing { get; set; }

		public TimeSpan Duration
		{
			get { return MovieController.Duration; }
		}

		public void _Highlight()
		{
		}

		public void _Unhighlight()
		{
		}

		public VideoWaitEvent Play()
		{
			Logger.Debug(string.Format("Playing video: '{0}'", MediaName));

			// The wait event is created before the start.
			var videoWaitEvent = new VideoWaitEvent(this);

			this._internal_Start();

			return videoWaitEvent;
		}

		public void Resize(int newWidth, int newHeight, bool maintainAspectRatio)
		{
			if (maintainAspectRatio)
			{
				float originalAspectRatio = (float)NaturalWidth / (float)NaturalHeight;
				float newAspectRatio = (float)newWidth / (float)newHeight;

				// The side that would stretch the picture is shrunk. Natural 640 by 480 (ratio
				// 1.33) asked for 400 by 400 (ratio 1.0) gives height 300; asked for 800 by 400
				// (ratio 2.0), it gives width 533.
				if (originalAspectRatio > newAspectRatio)
					newHeight = (int)(newWidth / originalAspectRatio);
				else if (originalAspectRatio < newAspectRatio)
					newWidth = (int)(newHeight * originalAspectRatio);
			}

			// Sets the base size directly and resizes the movie once, rather than through the
			// Width and Height setters, which would each resize it.
			base.Width = newWidth;
			base.Height = newHeight;

			MovieController.Resize(newWidth, newHeight);
		}
	}
}
