/*
 * An audio player widget that combines play and pause buttons with a draggable slider thumb over a
 * backdrop, all created as children of one container sprite. Play, Pause and Stop go through the
 * audio manager and the audio object, and the audio's Started and Stopped events swap which button
 * is visible and raise this player's own events. A repeating timer moves the thumb to match
 * playback time while audio plays, and is paused while the thumb is dragged. Releasing the thumb
 * or pressing the backdrop turns the thumb position back into a time. Time and thumb position are
 * converted through percentages, and tolerances stop each update from echoing back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Assets.Source.Framework.Sprites;
using UnityEngine;
using Point = QuaviTix.Point;
using AudioType = Imagine.Interface.Enum.AudioType;

namespace Assets.Source.Framework.Components.Implementation
{
	public class AudioPlayer : IAudioPlayer
	{
		#region Private members

		/// <summary>
		/// Minus one means no override. OnTimerFires sets it when the audio reports a time past its
		/// own TotalTime, and SetAudio resets it for each new clip.
		/// </summary>
		private float _overridenTotalTime = -1f;
		private const int LAYOUT_BUFFER = 10;
		/// <summary>
		/// Fraction of the clip length that counts as "at the end". It also sizes the timer
		/// interval in Play: half of ten percent of a 4 s clip gives 200 ms.
		/// </summary>
		private const double PERCENT_FROM_END_THRESHOLD = 0.1;
		/// <summary>
		/// Time or X differences below this are ignored, and a TotalTime below it is treated as a
		/// clip with no length.
		/// </summary>
		private const double TOLERANCE = 0.005;
		private readonly IGraphic _slider;
		private readonly IGraphic _sliderBackdrop;
		private readonly IGraphic _playButton;
		private readonly IGraphic _pauseButton;
		private readonly IActivityTimer _timer;
		private IAudio _audio;
		/// <summary>
		/// Cached playback time. It is refreshed from the audio only while playing, so it keeps the
		/// paused position after Pause stops the audio.
		/// </summary>
		private float _time;
		/// <summary>
		/// Base Y of the thumb, taken from the backdrop or from Layout. CorrectSliderPosition adds
		/// _sliderYOffset to it.
		/// </summary>
		private double _sliderY;
		private double _sliderYOffset;

		/// <summary>
		/// Whether the timer interval has been checked against the current clip's length. SetAudio
		/// clears it so the next Play checks again.
		/// </summary>
		private bool _timerIntervalValidated;
		/// <summary>
		/// Set by any move during a press and cleared on release. It decides whether
		/// SliderMovedByUser is raised.
		/// </summary>
		private bool _sliderMoved;

		// ReSharper disable FieldCanBeMadeReadOnly.Local

		private ISpriteShell _sliderShell;
		private ISpriteShell _sliderBackdropShell;
		private ISpriteShell _playButtonShell;
		private ISpriteShell _pauseButtonShell;

		// ReSharper restore FieldCanBeMadeReadOnly.Local

		private EventHandler<AudioPlayerEventArgs> _audioplayerStarted;
		private EventHandler<AudioPlayerEventArgs> _audioplayerStopped;
		private EventHandler<PressEventArgs> _sliderMovedByUser;
		
		#endregion Private members

		#region Constructors

		// ReSharper disable ExplicitCallerInfoArgument
		public AudioPlayer(IMediaSet mediaSet, IGraphicFactory graphicFactory, IAudioFactory audioFactory,
			IActivityTimerFactory timerFactory, IAudioManager audioManager,
			string audioName, string containerSpriteName, string sliderName, string sliderBackdropName,
			string playButtonName, string pauseButtonName,
			string sliderNameHi = "", string sliderBackdropNameHi = "", string playButtonNameHi = "", string pauseButtonNameHi = "",
			string sliderNameGray = "", string sliderBackdropNameGray = "", string playButtonNameGray = "", string pauseButtonNameGray = "",
			Point startLocation = new Point(), int timerInterval = 500)
			// ReSharper restore ExplicitCallerInfoArgument
		{
			//conteneur du slider
			ContainerSprite = graphicFactory.Create(mediaSet, containerSpriteName, null, false);
			ContainerSprite.Location = startLocation;

			AudioManager = audioManager;
			_audio = audioFactory.Create(mediaSet, audioName, AudioType.FILE, AudioRequirement.None);
			_slider = CreateGraphicWithAllPieces(mediaSet, graphicFactory, sliderName, sliderNameHi, sliderNameGray, ContainerSprite);
			_sliderBackdrop = CreateGraphicWithAllPieces(mediaSet, graphicFactory, sliderBackdropName, sliderBackdropNameHi, sliderBackdropNameGray, ContainerSprite);
			_playButton = CreateGraphicWithAllPieces(mediaSet, graphicFactory, playButtonName, playButtonNameHi, playButtonNameGray, ContainerSprite);
			_pauseButton = CreateGraphicWithAllPieces(mediaSet, graphicFactory, pauseButtonName, pauseButtonNameHi, pauseButtonNameGray, ContainerSprite);

			_timer = timerFactory.Create(timerInterval, OnTimerFires, true);

			_audio.Stopped += OnAudioStopped;
			_audio.Started += OnAudioStarted;

			_slider.PressBegan += OnSliderBegan;
			_slider.PressMoved += OnSliderMoved;
			_slider.PressEnded += OnSliderPressEnded;
			_sliderBackdrop.Pressed += OnSliderBackdropPressed;

			_playButton.Pressed += OnPlayPausePressed;
			_pauseButton.Pressed += OnPlayPausePressed;

			Enable();
			// Enable ungrays the thumb, so it is grayed again here to look inactive until Play
			// ungrays it.
			_slider.Gray();
			// The timer is started and paused at once, so it only ticks after Play resumes it.
			_timer.Start();
			_timer.Pause();
			_sliderMoved = false;
		}

		/// <summary>
		/// Highlight and gray variants are created as children of the graphic itself, and only when
		/// their names are non-empty. GetGraphicDownloadables downloads only the variants that
		/// exist.
		/// </summary>
		private static IGraphic CreateGraphicWithAllPieces(IMediaSet mediaSet, IGraphicFactory graphicFactory,
			string spriteName, string spriteHighlightName, string spriteGrayName, ISprite parentSprite = null)
		{
			IGraphic graphic = graphicFactory.Create(mediaSet, spriteName, parentSprite, false);
			if(!string.IsNullOrEmpty(spriteHighlightName))
			{
				graphic.HighlightSprite = graphicFactory.Create(mediaSet, spriteHighlightName, graphic, false);
			}
			if(!string.IsNullOrEmpty(spriteGrayName))
			{
				graphic.GraySprite = graphicFactory.Create(mediaSet, spriteGrayName, graphic, false);
			}
			return graphic;
		}

		/// <summary>
		/// Dispose calls GC.SuppressFinalize, so after an explicit Dispose this finalizer does not
		/// run.
		/// </summary>
		~AudioPlayer()
		{
			Dispose();
		}

		#endregion Constructors

		#region Events

		public event EventHandler<AudioPlayerEventArgs> AudioPlayerStarted
		{
			add { _audioplayerStarted += value; }
			remove
			{
				if(_audioplayerStarted != null)
				{
					_audioplayerStarted -= value;
				}
			}
		}

		public event EventHandler<AudioPlayerEventArgs> AudioPlayerStopped
		{
			add { _audioplayerStopped += value; }
			remove
			{
				if(_audioplayerStopped != null)
				{
					_audioplayerStopped -= value;
				}
			}
		}

		public event EventHandler<PressEventArgs> SliderMovedByUser
		{
			add { _sliderMovedByUser += value; }
			remove
			{
				if(_sliderMovedByUser != null)
				{
					_sliderMovedByUser -= value;
				}
			}
		}

		#endregion Events

		#region IAudioPlayer Members

		#region Properties

		#region Structural

		public IGraphic ContainerSprite { get; private set; }

		#endregion Structural

		#region Time

		/// <summary>
		/// A positive override wins over the audio's own length.
		/// </summary>
		public float TotalTime
		{
			get { return _overridenTotalTime > 0 ? _overridenTotalTime : _audio.TotalTime; }
		}

		/// <summary>
		/// Reading this while playing refreshes the cache from the audio, so comparisons in SetTime
		/// use the live position.
		/// </summary>
		public float Time
		{
			get
			{
				if(_audio.IsPlaying)
				{
					_time = _audio.Time;
				}
				return _time;
			}
		}

		/// <summary>
		/// Changes within TOLERANCE are ignored, and the value is clamped to [0, TotalTime]. The
		/// audio only receives the time while playing; otherwise it stays cached for Play. Moving
		/// the slider round-trips through SetSliderPositionFromPercentage and back into
		/// SetTimeFromPercentage, whose 0.1 s threshold ends the loop.
		/// </summary>
		private void SetTime(float value, bool updateSliderPosition = true)
		{
			if(Math.Abs(Time - value) > TOLERANCE)
			{
				_time = Math.Min(Math.Max(0, value), TotalTime);
				if(_audio.IsPlaying)
				{
					_audio.Time = _time;
				}
				if(updateSliderPosition)
				{
					SetSliderPositionFromPercentage(TimeAsPercentage);
				}
			}
		}

		#endregion Time

		#region Slider

		public double SliderPosition
		{
			get { return _slider.X; }
		}

		/// <summary>
		/// The thumb is clamped between MinPosition and MaxPosition, and by default the new
		/// position is converted back into a time. Callers pass updateTime false when the time is
		/// the source.
		/// </summary>
		private void SetSliderPosition(double value, bool updateTime = true)
		{
			if(Math.Abs(_slider.X - value) > TOLERANCE)
			{
				_slider.X = Math.Min(Math.Max(MinPosition, value), MaxPosition);
				if(updateTime)
				{
					SetTimeFromPercentage((float) SliderPositionAsPercentage);
				}
			}
		}

		#endregion Slider

		#region Button states

		public bool IsPlaying
		{
			get { return _audio.IsPlaying; }
		}

		public bool IsEnabled
		{
			// True only when both the buttons and the slider are enabled.
			get { return IsPlayButtonEnabled && IsSliderEnabled; }
		}

		public bool IsPlayButtonEnabled
		{
			get { return _playButton.IsEnabled; }
		}

		public bool IsSliderEnabled
		{
			get { return _slider.IsEnabled && _sliderBackdrop.IsEnabled; }
		}

		#endregion Button states

		#region Location and size

		public double SliderYOffset // applied only to the Y location of the slider
		{
			get { return _sliderYOffset; }
			set
			{
				_sliderYOffset = value;
				// Reapplies the Y offset and clamps X right away.
				CorrectSliderPosition();
			}
		}

		public Point PlayButtonLocation
		{
			get { return _playButton.Location; }
			set
			{
				// Play and pause share one location because they overlap and only one is visible
				// at a time.
				_playButton.Location = value;
				_pauseButton.Location = value;
			}
		}

		public Point SliderBackdropLocation
		{
			get { return _sliderBackdrop.Location; }
			set
			{
				_sliderBackdrop.Location = value;
				// The backdrop's Y becomes the thumb's base Y, so moving the backdrop also moves
				// the thumb.
				_sliderY = value.Y;
				CorrectSliderPosition();
			}
		}

		#endregion Location and size

		#region Shells and highlighters

		public ISpriteShell PlayButton
		{
			// Each shell is created once on first access and then cached.
			get { return _playButtonShell ?? (_playButtonShell = new SpriteShell(_playButton)); }
		}

		public ISpriteShell PauseButton
		{
			get { return _pauseButtonShell ?? (_pauseButtonShell = new SpriteShell(_pauseButton)); }
		}

		public ISpriteShell Slider
		{
			get { return _sliderShell ?? (_sliderShell = new SpriteShell(_slider)); }
		}

		public ISpriteShell SliderBackdrop
		{
			get { return _sliderBackdropShell ?? (_sliderBackdropShell = new SpriteShell(_sliderBackdrop)); }
		}

		public IHighlightable PlayHighlighter
		{
			get { return _playButton; }
		}

		public IHighlightable PauseHighlighter
		{
			get { return _pauseButton; }
		}

		public IHighlightable SliderBackdropHighlighter
		{
			get { return _sliderBackdrop; }
		}

		public IHighlightable SliderHighlighter
		{
			get { return _slider; }
		}

		private IAudioManager AudioManager { get; set; }

		#endregion Shells and highlighters

		#endregion Properties

		#region Methods

		#region Time and position

		protected float TimeAsPercentage
		{
			// Returns 0 for a clip with no length. Example: 3 s into a 12 s clip gives 0.25.
			get { return Math.Abs(TotalTime) > TOLERANCE ? Time / TotalTime : 0; }
		}

		/// <summary>
		/// The percentage is clamped to [0, 1], and a change of 0.1 s or less is dropped. For a 12
		/// s clip, 0.25 gives 3 s, which is applied only if the current time differs by more than
		/// 0.1 s.
		/// </summary>
		private void SetTimeFromPercentage(float percentage, bool updateSliderPosition = true)
		{
			float clampedPercentage = Mathf.Clamp(percentage, 0, 1);
			float newTime = clampedPercentage*TotalTime;
			if(Math.Abs(Time - newTime) > 0.1f)
			{
				SetTime(newTime, updateSliderPosition);
			}
		}

		/// <summary>
		/// Example: backdrop X 100, thumb width 20 and backdrop width 200 give Min 90 and Max 290,
		/// so a thumb at X 140 is 0.25.
		/// </summary>
		private double SliderPositionAsPercentage
		{
			get { return (SliderPosition - MinPosition) / (MaxPosition - MinPosition); }
		}

		/// <summary>
		/// Uses the same range as SliderPositionAsPercentage. Moves of one unit or less are skipped
		/// to avoid jitter from timer ticks.
		/// </summary>
		private void SetSliderPositionFromPercentage(float percentage, bool updateTime = true)
		{
			float clampedPercentage = Mathf.Clamp(percentage, 0, 1);
			double newPosition = clampedPercentage*(MaxPosition - MinPosition) + MinPosition;
			if(Math.Abs(Slider.X - newPosition) > 1)
			{
				SetSliderPosition(newPosition, updateTime);
			}
		}

		#endregion Time and position

		#region Positioning

		private double MinPosition
		{
			// At this position the thumb's center sits on the backdrop's left edge.
			get { return _sliderBackdrop.X - _slider.Width / 2; }
		}

		private double MaxPosition
		{
			get { return MinPosition + _sliderBackdrop.Width; }
		}

		#endregion Positioning

		/// <summary>
		/// The new audio must already be downloaded. Stop rewinds and stops the old clip before its
		/// handlers are removed and it is disposed, so the player owns and disposes each audio it
		/// holds. The time is reset to 0 and the interval check is redone. A clip with no length
		/// leaves the thumb grayed.
		/// </summary>
		public void SetAudio(IAudio newAudio)
		{
			if(!newAudio.IsDownloaded)
			{
				throw new ArgumentException("Cannot accept an un-downloaded audio.");
			}

			Stop();

			_audio.Stopped -= OnAudioStopped;
			_audio.Started -= OnAudioStarted;
			_audio.Dispose();

			_overridenTotalTime = -1f;
			_audio = newAudio;
			_audio.Stopped += OnAudioStopped;
			_audio.Started += OnAudioStarted;

			SetTime(0, true);

			_timerIntervalValidated = false;

			if(Math.Abs(TotalTime) < TOLERANCE)
			{
				_slider.Gray();
			}
		}

		#region Buttons control

		public void Play()
		{
			Play(Time);
		}

		/// <summary>
		/// The pause button's gray state follows whether the buttons are enabled. Once per clip,
		/// the timer interval is capped at five percent of the clip length, so at least two ticks
		/// land in the final ten percent that IsAtEnd checks. SetTime runs after the audio starts,
		/// because SetTime only writes the time to the audio while it is playing.
		/// </summary>
		public void Play(float startTime)
		{
			_playButton.Visible = false;
			_pauseButton.Visible = true;

			if(!IsPlayButtonEnabled)
			{
				_pauseButton.Gray();
			}
			else
			{
				_pauseButton.Ungray();
			}
			_slider.Ungray();

			AudioManager.Play(_audio, false);

			if(!_timerIntervalValidated)
			{
				if(_timer.Interval > TotalTime*1000*PERCENT_FROM_END_THRESHOLD/2)
				{
					_timer.Stop();
					_timer.Interval = (int) (TotalTime*1000*PERCENT_FROM_END_THRESHOLD/2);
					_timer.Start();
				}
				_timerIntervalValidated = true;
			}

			_timer.Resume();
			SetTime(startTime);
		}

		public void Pause()
		{
			// Stores the audio's current time without moving the thumb. OnAudioStopped then swaps
			// the buttons and pauses the timer.
			SetTime(_audio.Time, false);

			_audio.Stop();
		}

		public void Stop()
		{
			// Rewinds while the audio may still be playing, so the audio also receives time 0
			// before it stops.
			SetTime(0);
			_audio.Stop();
		}

		#endregion Buttons control

		#region Sprites control

		public void Enable()
		{
			EnablePlayButton();
			EnableSlider();
		}

		public void Disable()
		{
			DisablePlayButton();
			DisableSlider();
		}

		public void EnablePlayButton()
		{
			// These pieces MUST be enabled/disabled together, because they have colliders on top of each other.
			_playButton.Enable();
			// Only the visible button's gray state is changed, so the hidden one keeps its look
			// until it is shown.
			_pauseButton.Enable();

			if(_playButton.Visible)
			{
				_playButton.Ungray();
			}
			if(_pauseButton.Visible)
			{
				_pauseButton.Ungray();
			}
		}

		public void DisablePlayButton()
		{
			// These pieces MUST be enabled/disabled together, because they have colliders on top of each other.
			_playButton.Disable();
			_pauseButton.Disable();

			if(_playButton.Visible)
			{
				_playButton.Gray();
			}
			if(_pauseButton.Visible)
			{
				_pauseButton.Gray();
			}
		}

		public void EnableSlider()
		{
			_slider.Enable();
			// Dragging is toggled together with the thumb so a disabled thumb cannot be dragged.
			_slider.Dragging.IsEnabled = true;
			_sliderBackdrop.Enable();

			_slider.Ungray();
			_sliderBackdrop.Ungray();
		}

		public void DisableSlider()
		{
			_slider.Disable();
			_slider.Dragging.IsEnabled = false;
			_sliderBackdrop.Disable();

			_slider.Gray();
			_sliderBackdrop.Gray();
		}

		#endregion Sprites control

		#region Other methods

		private void CorrectSliderPosition()
		{
			// With no clip length the thumb snaps to the start; otherwise it is clamped. Y is
			// always reset, so dragging never moves the thumb vertically.
			_slider.X = Math.Abs(TotalTime) < TOLERANCE
							? MinPosition
							: Math.Min(Math.Max(MinPosition, _slider.X), MaxPosition);

			_slider.Y = _sliderY + SliderYOffset;
		}

		private bool IsAtEnd()
		{
			// For a 10 s clip, any time within 1 s of the end counts. With TotalTime 0 this is
			// always false.
			return Math.Abs(Time - TotalTime) < TotalTime*PERCENT_FROM_END_THRESHOLD;
		}

		#endregion Other methods

		#region Common

		/// <summary>
		/// The result contains the container, the audio, each of the four graphics, and whichever
		/// highlight and gray variants exist.
		/// </summary>
		public WaitEvent[] Download()
		{
			var waitEvents = new List<WaitEvent>
			                 	{
			                 		ContainerSprite.Download(),
									_audio.Download()
			                 	};
			waitEvents.AddRange(GetGraphicDownloadables(_slider));
			waitEvents.AddRange(GetGraphicDownloadables(_sliderBackdrop));
			waitEvents.AddRange(GetGraphicDownloadables(_playButton));
			waitEvents.AddRange(GetGraphicDownloadables(_pauseButton));
			return waitEvents.ToArray();
		}

		private static IEnumerable<WaitEvent> GetGraphicDownloadables(IGraphic graphic)
		{
			var waitEvents = new List<WaitEvent>
			                 	{
			                 		graphic.Download()
			                 	};

			if(graphic.HighlightSprite is IDownloadable)
			{
				waitEvents.Add(((IDownloadable) graphic.HighlightSprite).Download());
			}

			if(graphic.GraySprite is IDownloadable)
			{
				waitEvents.Add(((IDownloadable) graphic.GraySprite).Download());
			}

			return waitEvents;
		}

		public void Layout()
		{
			_playButton.Location = new Point(LAYOUT_BUFFER,
			                                 ContainerSprite.Height/2 - _playButton.Height/2);
			_playButton.ZIndex = 2;

			_pauseButton.Location = new Point(LAYOUT_BUFFER,
			                                  ContainerSprite.Height/2 - _playButton.Height/2);
			_pauseButton.ZIndex = 2;
			_pauseButton.Visible = false;

			// The backdrop starts half a thumb width past the buffer after the play button, so a
			// thumb at MinPosition does not overlap the button.
			_sliderBackdrop.Location = new Point(_playButton.X + _playButton.Width + LAYOUT_BUFFER + _slider.Width/2,
			                                     ContainerSprite.Height/2 - _sliderBackdrop.Height/2);
			_sliderBackdrop.ZIndex = 1;

			_slider.Location = new Point(MinPosition,
			                             ContainerSprite.Height/2 - _slider.Height/2);
			_slider.ZIndex = 2;
			_sliderY = _slider.Y;
			// Setting the offset through the property also runs CorrectSliderPosition.
			SliderYOffset = 0;
		}

		/// <summary>
		/// Removes every handler the constructor added, stops the timer and disposes the container,
		/// the audio and the timer. The audio manager reference is then dropped.
		/// </summary>
		public void Dispose()
		{
			_audio.Stopped -= OnAudioStopped;
			_audio.Started -= OnAudioStarted;

			_slider.PressBegan -= OnSliderBegan;
			_slider.PressMoved -= OnSliderMoved;
			_slider.PressEnded -= OnSliderPressEnded;
			_sliderBackdrop.Pressed -= OnSliderBackdropPressed;

			_playButton.Pressed -= OnPlayPausePressed;
			_pauseButton.Pressed -= OnPlayPausePressed;

			_timer.Stop();
			_timer.ActivityTimerEventHandler -= OnTimerFires;

			ContainerSprite.Dispose();
			_audio.Dispose();
			_timer.Dispose();

			AudioManager = null;
			GC.SuppressFinalize(this);
		}

		#endregion Common

		#endregion Methods

		#endregion IAudioPlayer Members

		#region Event callbacks

		private void OnAudioStopped(object sender, AudioEventArgs e)
		{
			_pauseButton.Visible = false;
			_playButton.Visible = true;

			if(!IsPlayButtonEnabled)
			{
				_playButton.Gray();
			}
			else
			{
				_playButton.Ungray();
			}

			if(!_timer.IsPaused)
			{
				_timer.Pause();
			}

			// A stop near the end rewinds to 0 so the next Play starts from the beginning.
			if(IsAtEnd())
			{
				SetTime(0);
			}

			// EndReached is true whenever Time is exactly 0, which includes a stop after Stop has
			// rewound.
			var eventArgs = new AudioPlayerEventArgs(e)
			                	{
			                		EndReached = Time == 0
			                	};
			_audioplayerStopped.RaiseEvent(this, eventArgs);
		}

		private void OnAudioStarted(object sender, AudioEventArgs e)
		{
			var eventArgs = new AudioPlayerEventArgs(e)
			                	{
			                		EndReached = false
			                	};
			_audioplayerStarted.RaiseEvent(this, eventArgs);
		}

		private void OnSliderBegan(object sender, PressEventArgs e)
		{
			// Pausing ticks keeps the timer from moving the thumb while the user drags it.
			if(_audio.IsPlaying && !_timer.IsPaused)
			{
				_timer.Pause();
			}
			CorrectSliderPosition();
		}

		private void OnSliderMoved(object sender, PressEventArgs e)
		{
			_sliderMoved = true;
			CorrectSliderPosition();
		}

		private void OnSliderPressEnded(object sender, PressEventArgs e)
		{
			if(_audio.IsPlaying && _timer.IsPaused)
			{
				_timer.Resume();
			}
			CorrectSliderPosition();
			// Converts the release position into a time without moving the thumb back. A drop in
			// the final ten percent stops and rewinds the clip.
			SetTimeFromPercentage((float) SliderPositionAsPercentage, false);
			if(IsAtEnd())
			{
				Stop();
			}

			// A press and release with no move does not raise SliderMovedByUser.
			if(!_sliderMoved)
			{
				return;
			}
			_sliderMoved = false;
			_sliderMovedByUser.RaiseEvent(this, e);
		}

		private void OnSliderBackdropPressed(object sender, PressEventArgs e)
		{
			// Centers the thumb under the touch point, in container coordinates, which also
			// updates the time. The move and release handlers are then called to clamp the thumb,
			// apply end handling and raise SliderMovedByUser.
			SetSliderPosition(e.Point.X - ContainerSprite.ScreenLocation.X - _slider.Width/2);
			OnSliderMoved(sender, e);
			OnSliderPressEnded(sender, e);
		}

		private void OnPlayPausePressed(object sender, PressEventArgs e)
		{
			if(_audio.IsPlaying)
			{
				Pause();
			}
			else
			{
				Play();
			}
		}

		private void OnTimerFires(object sender, ActivityTimerEventArgs e)
		{
			// When playback runs past the reported length, the observed time becomes the total, so
			// the percentage stays at or below 1.
			if(_audio.Time > TotalTime)
			{
				_overridenTotalTime = _audio.Time;
			}
			SetSliderPositionFromPercentage(TimeAsPercentage, false);
		}

		#endregion
	}
}
