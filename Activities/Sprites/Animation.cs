/*
 * Plays a frame-based animation sprite loaded from a media record. The constructor registers a
 * placeholder record if none exists, disables the sprite and starts loading. When loading
 * completes, the JSON sets the frame rate and frame count, the texture is bound, and the current
 * frame is drawn. Playback is driven by Draw calls that pass elapsed milliseconds: time builds up
 * until it reaches one frame interval, then FrameChange moves CurrentFrame toward LastFrame,
 * wrapping if looping or completing otherwise. Play, Seek, Interrupt and the start and stop hooks
 * set the frame range and the playing flag, while highlight, gray and effect changes all go
 * through the animation controller.
 */
using System;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Activities.Media;
using Uniject.ActivityFramework;

namespace Imagine.Activities.Sprites
{
	public class Animation : DownloadableSprite, IPausable, IGrayable, IHighlightable, IAnimation, IAnimatable
	{
		private readonly IAnimationController _animationController;
		private readonly FlashManager _flashManager;
		/// <summary>
		/// This comes from FrameRate and SpeedRatio; it is int.MaxValue when either is zero, so
		/// Draw never reaches a frame change.
		/// </summary>
		private int _millisecsPerFrame;
		/// <summary>
		/// This holds milliseconds gathered since the current frame began; RenderFrame keeps only
		/// what is left over after whole frames.
		/// </summary>
		private int _timeSinceLastFrameStart;
		private bool _animationReady;
		private bool _forcePixelPerfect;
		/// <summary>
		/// When Seek sets this, the next Play with no start frame resumes from CurrentFrame instead
		/// of from the start of the sequence.
		/// </summary>
		private bool _awaitPlayOnCurrentFrame;
		private IEffect _effect;
		/// <summary>
		/// Starting at -1 means the first render of frame 0 is not skipped as a repeat.
		/// </summary>
		private int _lastFrameRendered = -1;
		private bool _disposed;

		public event EventHandler Completed = (a, b) => { };

		public event EventHandler Started = (a, b) => { };

		public Animation(
			IMediaSet mediaSet,
			string mediaName,
			ISprite parentSprite,
			IAnimationController animationController,
			LayoutManager layoutManager,
			FlashManager flashManager,
			TweenFactory tweenFactory,
			StateManager stateManager,
			MediaElementLoaderFactory mediaElementLoaderFactory)
			: base(
				mediaSet, mediaName, parentSprite, animationController, layoutManager, tweenFactory,
				stateManager,
				mediaElementLoaderFactory)
		{
			_animationController = animationController;
			_flashManager = flashManager;
			CurrentFrame = 0;
			Loop = false;
			SpeedRatio = 1;
			PlaySequenceForward = true;

			// FrameRate is still 0 at this point, so this sets int.MaxValue until _StartAnimating
			// recalculates after loading.
			CalculateMillisecsPerFrame();

			var animationRecord = MediaSet.LookupAnimation(mediaName);
			// A missing record is replaced by a placeholder built from the values shown; either
			// that placeholder or an existing stubbed record is stored under mediaName.
			if (animationRecord == null || animationRecord.IsStubbed)
			{
				if (animationRecord == null)
				{
					animationRecord =
						new AnimationRecord(
							0,
							mediaName,
							String.Empty,
							1024);
				}
				MediaSet.Animations[mediaName] = animationRecord;
			}

			// Initialize our animations.
			_animationController.InitializeEmpty();

			// Initially, disable this sprite.
			Disable();

			this.SetHighlightEffectToDefault();
			this.SetGrayEffectToDefault();

			MediaElementLoader = MediaElementLoaderFactory.Create(animationRecord);
			// LoadCompleted is subscribed before Load is called, so a completion raised during
			// Load is still handled.
			MediaElementLoader.LoadCompleted += LoadCompleted;
			MediaElementLoader.Load();
		}

		int IPausable.PauseCount { get; set; }
		bool IPausable.HasStartBeenCalled { get; set; }
		bool IPausable.HasOnStartedBeenCalled { get; set; }
		bool IHighlightable.IsHighlighted { get; set; }
		bool IHighlightable.IsFlashing { get; set; }

		void IHighlightable._Highlight()
		{
			// With a highlight sprite, highlighting only shows that sprite; without one, the
			// highlight effect replaces the current effect on the controller.
			if (HighlightSprite != null)
			{
				HighlightSprite.ElementVisible = true;
			}
			else
			{
				_animationController.ApplyEffect(HighlightEffect);
			}


			Logger.Debug($"Highlight Animation '{MediaName}'");
		}

		void IHighlightable._Unhighlight()
		{
			if (HighlightSprite != null)
			{
				HighlightSprite.ElementVisible = false;
			}
			else
			{
				// This restores the effect set through the Effect property.
				_animationController.ApplyEffect(Effect);
			}

			Logger.Debug($"Unhighlight Animation '{MediaName}'");
		}

		void IHighlightable.AddToFlashManager()
		{
			_flashManager.StartFlashing(this);
		}

		void IHighlightable.RemoveFromFlashManager()
		{
			_flashManager.StopFlashing(this);
		}

		bool IGrayable.IsGrayed { get; set; }

		void IGrayable._Gray()
		{
			_animationController.ApplyEffect(GrayEffect);
			Logger.Debug($"Gray Animation '{MediaName}'");
		}

		void IGrayable._Ungray()
		{
			_animationController.ApplyEffect(Effect);
			Logger.Debug($"Ungray Animation '{MediaName}'");
		}

		// IAnimation implementation

		public bool AnimationCompleted { get; private set; }

		#region ISprite

		public override int NaturalWidth
		{
			get { return Convert.ToInt32(_animationController.ActualWidth); }
		}

		public override int NaturalHeight
		{
			get { return Convert.ToInt32(_animationController.ActualHeight); }
		}

		public override double Width
		{
			set
			{
				base.Width = value;
				// The scale is the requested size divided by the natural size, e.g. a width of 200
				// on an animation 100 wide gives a horizontal scale of 2.
				_animationController.HorizontalScale = value / NaturalWidth;
			}
		}

		public override double Height
		{
			set
			{
				base.Height = value;
				_animationController.VerticalScale = value / NaturalHeight;
			}
		}

		public override SpriteType SpriteType
		{
			get { return SpriteType.SilenusAnimation; }
		}

		public ISprite HighlightSprite { get; set; }

		#endregion

		public bool ForcePixelPerfect
		{
			get { return _forcePixelPerfect; }
			set
			{
				_forcePixelPerfect = value;
				// Point filtering keeps pixels sharp when scaled, while bilinear filtering smooths
				// them.
				if (_forcePixelPerfect)
				{
					_animationController.SetBitmapFilterMode(UnityEngine.FilterMode.Point);
				}
				else
				{
					_animationController.SetBitmapFilterMode(UnityEngine.FilterMode.Bilinear);
				}
			}
		}

		public double FrameRate { get; set; }

		/// <summary>
		/// The current frame played in the animation
		/// </summary>
		public int CurrentFrame { get; private set; }

		/// <summary>
		/// Where to stop the animation
		/// </summary>
		public int LastFrame { get; set; }

		/// <summary>
		/// Speed of animation, most typically 1.0 meaning play at normal speed,
		/// 2.0 meaning twice as fast, ...
		/// </summary>
		public double SpeedRatio { get; set; }

		/// <summary> 
		/// True means play the animation forward, false means play it backward
		/// </summary>
		public bool PlaySequenceForward { get; set; }

		/// <summary>
		/// True means loop the animation regardless of whether a stopFrame is defined
		/// </summary>
		public bool Loop { get; set; }

		/// <summary>
		/// Whether or not this sprite has ever been played.
		/// </summary>
		public bool PlayHasBeenCalled { get; set; }

		public int TotalFrames { get; set; }

		public double FPS
		{
			get { return FrameRate; }
			set { FrameRate = value; }
		}

		public override double Opacity
		{
			set
			{
				base.Opacity = value;
				// Opacity from 0 to 1 becomes alpha from 0 to 255, keeping the existing RGB, e.g.
				// 0.5 gives 127 after truncation.
				var newColor = new Color(_color.R, _color.G, _color.B, (int) (value * 255));
				SetColor(newColor);
			}
		}

		public int Duration
		{
			// This gives the duration in milliseconds, e.g. 48 frames at 24 FPS gives 2000.
			get { return Convert.ToInt32(TotalFrames/FPS*1000); }
		}

		protected virtual void LoadCompleted(
			object sender, MediaLoadCompletedEventArgs e)
		{
			var animationElement = (AnimationElement) e.MediaElement;
			// The JSON is read first so that the frame rate, frame count and LastFrame are set
			// before the texture setup draws the current frame.
			SetUpAnimationFromJson(animationElement.JsonText);
			InitializeTexture(animationElement.Texture);
			if (animationElement.AudioClip != null)
			{
				InitializeAudioClip(animationElement.AudioClip);
			}
		}

		private void SetUpAnimationFromJson(string jsonText)
		{
			_animationController.InitializeAnimationInfo(jsonText);
			FrameRate = _animationController.FrameRate;
			TotalFrames = _animationController.TotalFrames;
			// LastFrame defaults to the final frame index, e.g. 30 frames gives 29.
			LastFrame = TotalFrames - 1;
			CurrentFrame = 0;
		}

		public override void SetColor(Color color)
		{
			base.SetColor(color);
			_animationController.SetColor(color);
		}

		private void InitializeTexture(ITexture2D texture)
		{
			_animationController.InitializeBitmap(texture, true);
			UpdateTransform();
			_animationController.InitializeAnimation();
			Width = _animationController.ActualWidth;
			Height = _animationController.ActualHeight;

			// We have the animation info that we need, so we can now generate the animation and draw it!
			_animationReady = true;
			RenderFrame(CurrentFrame);
		}

		private void InitializeAudioClip(IAudioClip audioClip)
		{
			_animationController.InitializeAnimationAudio(audioClip);
		}

		public void _StartAnimating()
		{
			CalculateMillisecsPerFrame();

			IsInternalPlaying = true;
		}

		private void CalculateMillisecsPerFrame()
		{
			if (SpeedRatio != 0 && FrameRate != 0)
			{
				// For example, 24 FPS at a speed of 2 gives 1000/48, which truncates to 20 ms.
				_millisecsPerFrame = (int) (1000/(FrameRate*SpeedRatio));
			}
			else
			{
				_millisecsPerFrame = int.MaxValue;
			}
		}

		private void FrameChange()
		{
			if (IsInternalPlaying && !IsPaused)
			{
				// Integer division gives the whole frames elapsed, e.g. 45 ms at 20 ms per frame
				// advances 2 frames.
				var numIntervals = _timeSinceLastFrameStart/_millisecsPerFrame;
				var prevFrame = CurrentFrame;
				if (PlaySequenceForward)
				{
					CurrentFrame = CurrentFrame + numIntervals;
					// Without looping, overshooting clamps to LastFrame and completes; with
					// looping, the wrap uses TotalFrames, e.g. frame 31 of 30 becomes 1.
					if (CurrentFrame > LastFrame && !Loop)
					{
						CurrentFrame = LastFrame;
						CleanUpAfterAnimationPlays();
					}
					if (Loop && CurrentFrame > LastFrame)
					{
						CurrentFrame = CurrentFrame%TotalFrames;
					}
				}
				else
				{
					CurrentFrame = CurrentFrame - numIntervals;
					if (CurrentFrame < LastFrame && !Loop)
					{
						CurrentFrame = LastFrame;
						CleanUpAfterAnimationPlays();
					}
					if (Loop && CurrentFrame < 0)
					{
						// The double modulo keeps the result non-negative, e.g. -2 with 30 frames
						// gives 28.
						CurrentFrame = (CurrentFrame%TotalFrames + TotalFrames)%TotalFrames;
					}
				}
				if (prevFrame != CurrentFrame)
				{
					RenderFrame(CurrentFrame);
				}
			}
		}

		private void CleanUpAfterAnimationPlays()
		{
			_awaitPlayOnCurrentFrame = false;
			IsInternalPlaying = false;
			AnimationCompleted = true;
			FireCompleted();
			PausableExtensions.Completed(this);
		}

		private void RenderFrame(int frameNum)
		{
			if (frameNum != _lastFrameRendered && _animationReady)
			{
				// Audio for the frame plays only while the animation is running, not when a frame
				// is drawn by Seek or OnStop.
				var wasPlaying = IsInternalPlaying && !IsPaused;
				_lastFrameRendered = _animationController.Update(frameNum);
				if (wasPlaying)
				{
					_animationController.PlayAudio(CurrentFrame);
				}
				// This keeps the time left over after the frames just consumed, e.g. 45 ms at 20
				// ms per frame leaves 5.
				_timeSinceLastFrameStart = _timeSinceLastFrameStart%_millisecsPerFrame;
			}
		}

		public void FireCompleted()
		{
			Completed(this, new EventArgs());
		}

		protected void FireStarted()
		{
			Started(this, new EventArgs());
		}

		public AnimationWaitEvent Play(
			bool playForward = true, int startFrame = -1, int endFrame = -1)
		{
			Logger.Debug($"Playing animation: '{MediaName}'");
			PlayHasBeenCalled = true;

			// With default arguments, forward play runs from 0 to TotalFrames-1 and backward play
			// from TotalFrames-1 to 0; an endFrame of -1 means the far end in the chosen
			// direction.
			var framestart = 0;
			var frameend = TotalFrames - 1;
			var forwardStartFrame = (playForward ? framestart : frameend);
			var backwardStartFrame = (playForward ? frameend : framestart);
			if (startFrame == -1)
			{
				startFrame = _awaitPlayOnCurrentFrame
					? CurrentFrame
					: forwardStartFrame;
			}
			LastFrame = (endFrame == -1 ? backwardStartFrame : endFrame);
			CurrentFrame = startFrame;
			_animationController.PlayAudio(CurrentFrame);
			PlaySequenceForward = playForward;

			// A start frame already past the end in the play direction completes at once without
			// starting, e.g. forward from 10 with an end of 5.
			if ((playForward && (CurrentFrame > LastFrame))
				|| (!playForward && (CurrentFrame < LastFrame)))
			{
				CleanUpAfterAnimationPlays();
			}
			else
			{
				AnimationCompleted = false;
				// Resetting the timer gives the first frame a full interval before it advances.
				_timeSinceLastFrameStart = 0;
				this._internal_Start();
			}
			return new AnimationWaitEvent(this);
		}

		public void Seek(TimeSpan offset)
		{
			var seekInSeconds = offset.TotalSeconds;
			// Seconds times the frame rate gives the frame, e.g. 1.5 s at 24 FPS gives frame 36.
			var seekTillFrame = seekInSeconds*FrameRate;
			Seek((int) seekTillFrame);
		}

		public void Seek(int frameNumber, bool awaitPlayOnFrame = true)
		{
			_awaitPlayOnCurrentFrame = awaitPlayOnFrame;
			// This clamps the frame into 0..TotalFrames-1; if TotalFrames is 0, the frame becomes
			// 0.
			if (frameNumber >= TotalFrames)
			{
				frameNumber = TotalFrames - 1;
			}
			if (frameNumber < 0)
			{
				frameNumber = 0;
			}
			CurrentFrame = frameNumber;
			RenderFrame(CurrentFrame);
			// The timer is reset after rendering, so the remainder RenderFrame computed is
			// dropped.
			_timeSinceLastFrameStart = 0;
		}

		public void Rewind()
		{
			Seek(0);
		}

		/// <summary>
		/// Draw is the only place that adds elapsed time, so frames advance only while it is called
		/// each tick.
		/// </summary>
		public void Draw(int deltaTimeMs)
		{
			// Only update the frame time if the animation is actually running.
			if (_animationReady && IsInternalPlaying && !IsPaused)
			{
				_timeSinceLastFrameStart += deltaTimeMs;
				if (_timeSinceLastFrameStart >= _millisecsPerFrame)
				{
					FrameChange();
				}
			}
		}

		public void Interrupt()
		{
			this.Stop();

			// Seeking to TotalFrames clamps to the final frame, and false stops a later Play from
			// resuming there; the clean-up then raises Completed.
			Seek(TotalFrames, false);
			CleanUpAfterAnimationPlays();
		}

		#region IAnimatable

		public IEffect Effect
		{
			get { return _effect; }
			set
			{
				_effect = value;
				_animationController.ApplyEffect(_effect);
			}
		}

		public bool IsPaused
		{
			// Any pause count above zero counts as paused.
			get { return ((IPausable)this).PauseCount > 0; }
		}

		public bool IsPlaying
		{
			get { return ((IPausable)this).HasStartBeenCalled && !((IPausable)this).IsPaused; }
		}

		public bool IsInternalPlaying { get; private set; }

		public void OnStart()
		{
			FireStarted();
			_StartAnimating();
		}

		public void OnStop()
		{
			_awaitPlayOnCurrentFrame = false;
			IsInternalPlaying = false;
			// Stopping returns to frame 0 and draws it, but the frame does not change if the
			// animation is not ready yet.
			CurrentFrame = 0;
			RenderFrame(CurrentFrame);
		}

		/// <summary>
		/// Pausing needs no work here because Draw and FrameChange already check IsPaused.
		/// </summary>
		public void OnPause()
		{
		}

		public void OnResume()
		{
		}
		#endregion

		#region IHighlightable

		public IEffect HighlightEffect { get; set; }

		public bool IsHighlighted
		{
			get { return ((IHighlightable)this).IsHighlighted; }
		}

		public bool IsFlashing
		{
			get { return ((IHighlightable)this).IsFlashing; }
		}

		#endregion

		#region IGrayable

		public IEffect GrayEffect { get; set; }

		public bool IsGrayed
		{
			get { return ((IGrayable)this).IsGrayed; }
		}

		#endregion

		#region IDisposable

		protected override void Dispose(bool disposing)
		{
			// The _disposed flag makes repeated calls do nothing; flashing, highlight and gray are
			// cleared only when disposing is true, while MarkForRedownload runs in both cases.
			if (!_disposed)
			{
				if (disposing)
				{
					if (IsFlashing)
					{
						this.StopFlashing();
					}
					if (IsHighlighted)
					{
						this.Unhighlight();
					}
					if (IsGrayed)
					{
						this.Ungray();
					}
				}

				_disposed = true;

				if (MediaElementLoader != null)
				{
					MediaElementLoader.MarkForRedownload();
				}

				base.Dispose(disposing);
			}
		}

		#endregion
		#region IAnimation

		ILogger IAnimation.Logger => Logger;

		#endregion
	}
}
