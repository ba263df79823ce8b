/*
 * Animates an on-screen helper character. It flies in and out along curved paths, bobs while idle,
 * points in eight directions, flickers its mouth while speech plays and zooms to a full-screen
 * graphic. Each public *AndWait call only records a request in mainState or pointState, sets
 * Waiting and returns a wait event. HandleBuddy is registered with the state manager once Download
 * finishes, and it advances that request tick by tick through MoveStep, ZoomStep or HoverStep.
 * These steps share the sprite references, timing fields and one sound channel. Waiting is cleared
 * only when no move, zoom, point or hovering speech is still in progress.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Activities.Media;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;
using Convert = System.Convert;
using Math = System.Math;
using Random = System.Random;

using QuaviTix.Tasks;

namespace Imagine.Activities.Sprites
{
	/// <summary>
	/// Download must complete before any request takes effect: its continuation calls
	/// InitializeBuddy, which creates the sound channel and registers HandleBuddy.
	/// </summary>
	public class Booster : IDisposable, IDownloadable, IBooster
	{
		// constants
		private const int BUDDY_LAYER_1ST = 130;
		/// <summary>
		/// ResetSpritePriorities stacks every part between BUDDY_LAYER_1ST + 1 and this value, with
		/// the mouth glow on top.
		/// </summary>
		private const int BUDDY_LAYER_LAST = 138;
		/// <summary>
		/// StartMoveTo divides this by 1.2 times the straight-line path length to get the
		/// acceleration of the curve parameter u per second squared. A 500-pixel move gives 5000 /
		/// 600 ≈ 8.3, which reaches u = 0.5 after about 0.35 s.
		/// </summary>
		private const int BUDDY_ACCELERATION = 5000;
		private const int BUDDY_SOUND_CHANNEL = 8;
		private const int BUDDY_FADE_TIME = 500;
		private const float BUDDY_LOOP_VOLUME = 0.25f;
		/// <summary>
		/// Per-second rates by which MoveStep and ZoomStep shift the channel volume; the shifted
		/// amount is taken modulo 1.
		/// </summary>
		private const double MOVE_INC_VOL_RATE = 0.4;
		private const double ZOOM_INC_VOL_RATE = 0.2;
		private const int AMP_SCALE = 200;
		private const bool AMP_SMOOTHED = false;
		private const int AMP_RESOLUTION = 15;
		/// <summary>
		/// HandleBuddy compares mainState by numeric range (2..6 for moves, 8..11 for the zoom
		/// step, 7..9 and 11 to hold Waiting), so these values must stay ordered and contiguous as
		/// listed.
		/// </summary>
		private const int STATE_INVALID = -1;
		private const int STATE_ENTERING = 0;
		private const int STATE_HOVERING = 1;
		private const int STATE_MOVE_START = 2;
		private const int STATE_MOVE_LOAD = 3;
		private const int STATE_MOVE_TURN = 4;
		private const int STATE_MOVING = 5;
		private const int STATE_MOVE_RETURN = 6;
		private const int STATE_ZOOM_START = 7;
		private const int STATE_ZOOM_LOAD = 8;
		private const int STATE_ZOOMING = 9;
		private const int STATE_ZOOMED = 10;
		private const int STATE_UNZOOMING = 11;
		private const int STATE_START_EXIT = 12;
		private const int STATE_EXITING = 13;
		/// <summary>
		/// A point runs START, LOAD, TO, POINTING, and an unpoint runs UN_POINT_START, UN_POINT_TO
		/// and back to INVALID. While hovering with pointState in 0..2 or 4..5, Waiting is held.
		/// </summary>
		private const int STATE_POINT_INVALID = -1;
		private const int STATE_POINT_START = 0;
		private const int STATE_POINT_LOAD = 1;
		private const int STATE_POINT_TO = 2;
		private const int STATE_POINTING = 3;
		private const int STATE_UN_POINT_START = 4;
		private const int STATE_UN_POINT_TO = 5;
		/// <summary>
		/// Hover bob tuning used by HoverStep. Each 24-frame cycle is split into four legs of 0.25
		/// each, and each leg moves 3 pixels. The values 48 and 24 act as the quadratic and linear
		/// coefficients, so the offset runs 0, 3, 6, 3, 0 pixels.
		/// </summary>
		private const double IDLE_FRAMES = 48;
		private const double IDLE_RATE = 24;
		private const double IDLE_CYCLE_FRAMES = 24;
		private const double IDLE_MOVE = 6;
		private const double IDLE_ACCEL_LEG_FRAMES = 6;
		private const double IDLE_ACCEL_LEG_TIME = 0.25;
		private const double IDLE_ACCEL_LEG_MOVE = 3;
		private const double IDLE_ACCELERATION = 96;
		private const double IDLE_TOP_VELOCITY = 24;
		/// <summary>
		/// Bounds, in seconds, of the random pause between idle eye animations.
		/// </summary>
		private const int IDLE_EYES_MIN = 2;
		private const int IDLE_EYES_MAX = 4;
		
		// path stuff
		private const int MOVE_BZ_CTRL_PNT_D = 200;
		/// <summary>
		/// StartMoveTo clamps half the horizontal distance between 50 and 200 to set how far the
		/// inner Bézier control points sit from the path ends.
		/// </summary>
		private const int MOVE_BZ_CTRL_PNT_MIN = 50;
		/// <summary>
		/// The path length is taken as 1.2 times the straight distance to allow for the curve when
		/// the acceleration is derived.
		/// </summary>
		private const double MOVE_BZ_DISTANCE_MULTIPLIER = 1.2;

		/// <summary>
		/// Set by every *AndWait call and cleared by HandleBuddy once the requested action has
		/// settled.
		/// </summary>
		public bool Waiting { get; set; }
		
		private Imagine.Interface.Factory.IMediaSetFactory _mediaSetFactory;
		private Imagine.Interface.Manager.IStateManager _stateManager;
		private Imagine.Interface.Factory.IRandomFactory _randomFactory;
		private IAudioManager _audioManager;
		private Imagine.Interface.Factory.IFactory _factory;
		private Imagine.Interface.Media.IMediaElementLoaderFactory _mediaElementLoaderFactory;

		/// <summary>
		/// Main phase of the character: -1 until a request arrives, and -1 again after an exit
		/// completes.
		/// </summary>
		private int mainState = STATE_INVALID;
		private AudioSequence _audioSequence;
		
		private Imagine.Interface.Primitives.ISoundChannel _boosterAudioChannel;
		private Imagine.Interface.Sprites.ISprite _mainSprite;
		/// <summary>
		/// The animation that currently drives the bob and the frame checks. During pointing it is
		/// swapped for the point animations, and the idle one is parked in prePointIdleSprite.
		/// </summary>
		private IAnimation currentIdleSprite;
		private IAnimation idleEyes;
		private IAnimation prePointIdleSprite;
		private IAnimation pointAtSprite;
		private IAnimation pointingSprite;
		private IAnimation unPointSprite;
		private int pointState = STATE_POINT_INVALID;
		private IAnimation moveTurnSprite;
		private IAnimation movingSprite;
		private IAnimation moveReturnSprite;
		private IAnimation zoomingInSprite;
		private IAnimation zoomingOutSprite;
		private IGraphic zoomedInSprite;
		private IRectangleSprite mouth;
		private IRectangleSprite mouthGlow;
		/// <summary>
		/// Set by the exit requests so that the move ends by tearing the sprites down instead of
		/// returning to hover.
		/// </summary>
		private bool destroyOnDone = false;

		/// <summary>
		/// StartMoveTo uses index 0 when moveFacing is 0 and index 1 when it is π, so the three
		/// move lists must stay aligned.
		/// </summary>
		private readonly List<string> MOVE_TURN_ANIMS = new List<string>( new string[] { "Booster_exit_right_1", "Booster_exit_left_1" } );
		private readonly List<string> MOVING_ANIMS = new List<string>( new string[] { "Booster_exit_right_2", "Booster_exit_left_2" } );
		private readonly List<string> MOVE_RETURN_ANIMS = new List<string>( new string[] { "Booster_exit_right_3", "Booster_exit_left_3" } );
		/// <summary>
		/// HoverStep alternates between this set and IDLE_EYES_OTHER to choose the next eye
		/// animation.
		/// </summary>
		private readonly List<string> IDLE_EYES_BLINK = new List<string>( new string[] {
			"Booster_blink_no_loop", "Booster_left_right_blink_no_loop", "Booster_long_blink_no_loop",
			"Booster_right_left_blink_no_loop", "Booster_half_blink_no_loop", "Booster_quarter_blink_no_loop"
		} );
		private readonly List<string> IDLE_EYES_OTHER = new List<string> (new string[] {
			"Booster_counter_roll_no_loop", "Booster_clockwise_roll_no_loop", "Booster_cross_eyes_no_loop",
			"Booster_left_side_no_loop", "Booster_right_side_left_side_no_loop", "Booster_right_side_no_loop"
		} );
		
		// point to animations
		private readonly List<string> POINT_TO_ANIMS = new List<string>( new string[] {
			"Booster_point_right_low_1", "Booster_point_down_1", "Booster_point_left_low_1", "Booster_point_left_1",
			"Booster_point_left_hi_1", "Booster_point_up_1", "Booster_point_right_hi_1", "Booster_point_right_1"
		} );
		/// <summary>
		/// These entries align with POINT_TO_ANIMS and UNPOINT_ANIMS, since StartPointAt picks the
		/// same index in all three. Index k - 1 covers the direction k × 45° clockwise from
		/// rightward, in screen coordinates with y growing downward.
		/// </summary>
		private readonly List<string> POINTING_ANIMS = new List<string>( new string[] {
			"Booster_point_right_low_2", "Booster_point_down_2", "Booster_point_left_low_2", "Booster_point_left_2",
			"Booster_point_left_hi_2", "Booster_point_up_2", "Booster_point_right_hi_2", "Booster_point_right_2"
		} );
		private readonly List<string> UNPOINT_ANIMS = new List<string>( new string[] {
			"Booster_point_right_low_3", "Booster_point_down_3", "Booster_point_left_low_3", "Booster_point_left_3",
			"Booster_point_left_hi_3", "Booster_point_up_3", "Booster_point_right_hi_3", "Booster_point_right_3"
		} );
		
		/// <summary>
		/// Only stores dependencies; no sprites, channel or tick registration exist until Download
		/// finishes.
		/// </summary>
		internal Booster(
			Imagine.Interface.Factory.IMediaSetFactory mediaSetFactory, 
			Imagine.Interface.Manager.IStateManager stateManager,
			Imagine.Interface.Factory.IRandomFactory randomFactory,
			IAudioManager audioManager,
			Imagine.Interface.Factory.IFactory factory,
			Imagine.Interface.Media.IMediaElementLoaderFactory mediaElementLoaderFactory)
		{
			this._mediaSetFactory = mediaSetFactory;
			this._stateManager = stateManager;
			this._randomFactory = randomFactory;
			this._audioManager = audioManager;
			this._factory = factory;
			this._mediaElementLoaderFactory = mediaElementLoaderFactory;
		}

		#region public API's
		public Imagine.Interface.Media.IMediaSet MediaSet { get; set; }
		public List<IMediaElementLoader> MediaElementLoaders { get; set; }
		
		/// <summary>
		/// Each movement and pointing request first forces mainState back to hovering and drops any
		/// pointing state. The new command therefore replaces whatever phase was in progress, and
		/// the Buddy* call then records the new request.
		/// </summary>
		public BoosterWaitEvent EnterAndWait()
		{
			mainState = STATE_HOVERING;
			pointState = STATE_POINT_INVALID;
			Waiting = true;
			BuddyEnter();
			return new BoosterWaitEvent(this);
		}
		public BoosterWaitEvent EnterToAndWait(double x, double y)
		{
			mainState = STATE_HOVERING;
			pointState = STATE_POINT_INVALID;
			Waiting = true;
			BuddyEnterTo(x, y);
			return new BoosterWaitEvent(this);
		}
		public BoosterWaitEvent ExitAndWait()
		{
			mainState = STATE_HOVERING;
			pointState = STATE_POINT_INVALID;
			Waiting = true;
			BuddyExit();
			return new BoosterWaitEvent(this);
		}
		public BoosterWaitEvent ExitToAndWait(double x, double y)
		{
			mainState = STATE_HOVERING;
			pointState = STATE_POINT_INVALID;
			Waiting = true;
			BuddyExitTo(x, y);
			return new BoosterWaitEvent(this);
		}
		public BoosterWaitEvent ExitLeftAndWait()
		{
			mainState = STATE_HOVERING;
			pointState = STATE_POINT_INVALID;
			Waiting = true;
			BuddyExitLeft();
			return new BoosterWaitEvent(this);
		}
		public BoosterWaitEvent ExitRightAndWait()
		{
			mainState = STATE_HOVERING;
			pointState = STATE_POINT_INVALID;
			Waiting = true;
			BuddyExitRight();
			return new BoosterWaitEvent(this);
		}
		public BoosterWaitEvent ExitTopAndWait()
		{
			mainState = STATE_HOVERING;
			pointState = STATE_POINT_INVALID;
			Waiting = true;
			BuddyExitTop();
			return new BoosterWaitEvent(this);
		}
		public BoosterWaitEvent ExitBottomAndWait()
		{
			mainState = STATE_HOVERING;
			pointState = STATE_POINT_INVALID;
			Waiting = true;
			BuddyExitBottom();
			return new BoosterWaitEvent(this);
		}
		public BoosterWaitEvent MoveToAndWait(double x, double y)
		{
			mainState = STATE_HOVERING;
			pointState = STATE_POINT_INVALID;
			Waiting = true;
			BuddyMoveTo(x, y);
			return new BoosterWaitEvent(this);
		}
		public BoosterWaitEvent PointAtAndWait(double x, double y)
		{
			mainState = STATE_HOVERING;
			pointState = STATE_POINT_INVALID;
			Waiting = true;
			BuddyPointAt(x, y);
			return new BoosterWaitEvent(this);
		}
		/// <summary>
		/// pointState is reset and then immediately set to STATE_UN_POINT_START by BuddyUnPoint.
		/// This relies on pointingSprite and unPointSprite still being held from an earlier point.
		/// </summary>
		public BoosterWaitEvent UnPointAndWait()
		{
			mainState = STATE_HOVERING;
			pointState = STATE_POINT_INVALID;
			Waiting = true;
			BuddyUnPoint();
			return new BoosterWaitEvent(this);
		}
		/// <summary>
		/// Leaves mainState untouched, and speech keeps Waiting set only while mainState is
		/// STATE_HOVERING.
		/// </summary>
		public BoosterWaitEvent SayAndWait(AudioSequence audioSequence)
		{
			Waiting = true;
			BuddySay(audioSequence);
			return new BoosterWaitEvent(this);
		}
		public BoosterWaitEvent ZoomToShowAndWait()
		{
			// HoverStep starts a zoom only once no eye animation is alive, so removing it here
			// lets the zoom begin at the next suitable frame. Unlike the move requests, mainState
			// is not reset.
			if (idleEyes != null)
			{
				idleEyes.Dispose();
				idleEyes = null;
			}
			Waiting = true;
			BuddyZoomToShow();
			return new BoosterWaitEvent(this);
		}
		public BoosterWaitEvent UnZoomAndWait()
		{
			if (idleEyes != null)
			{
				idleEyes.Dispose();
				idleEyes = null;
			}
			Waiting = true;
			BuddyUnZoom();
			return new BoosterWaitEvent(this);
		}
		#endregion
		#region misc protected methods
		/// <summary>
		/// Called from the download continuation, so nothing animates before the media set has
		/// loaded. It resets both state machines and the speech flags.
		/// </summary>
		protected void InitializeBuddy()
		{
			_boosterAudioChannel = _factory.SoundChannelFactory.Create("Audio_BoosterChannel");
			_mainSprite = null;
			currentIdleSprite = null;
			mainState = STATE_INVALID;
			pointState = STATE_POINT_INVALID;
			Waiting = false;
			saying = false;
			_audioSequence = null;
			destroyOnDone = false;
			_stateManager.RegisterAction(HandleBuddy);
		}
		#endregion

		public bool IsDownloaded { get; private set; }
		public IMediaElementLoader MediaElementLoader { get; private set; }
		// Faulted when the download below fails; the download wait then throws its error.
		internal Task DownloadTask { get; private set; }
		
		/// <summary>
		/// Looks up the media set asynchronously. The continuation runs synchronously where the
		/// lookup completes: it creates and starts one loader per media record, then calls
		/// InitializeBuddy.
		/// </summary>
		public DownloadWaitEvent Download()
		{
			// get the buddy media set from the MediaSetFactory (async)
			DownloadTask = _mediaSetFactory.LookupMedia("MediaSetBooster", 1, true)
				.ContinueWith(x => {
					// Result rethrows the lookup's failure as an AggregateException. In that case
					// none of the loaders are created, InitializeBuddy is never reached and
					// DownloadTask faults.
					this.MediaSet = x.Result;
					
					// prepare media set for load
					MediaSet.Animations = new Dictionary<string, AnimationRecord>();
					// Replaced on each Download, so a second call discards the previous loader
					// list.
					MediaElementLoaders = new List<IMediaElementLoader>();
					
					foreach(var record in MediaSet.GetMediaRecords())
					{
						IMediaElementLoader loader = this._mediaElementLoaderFactory.Create(record);
		
						MediaElementLoaders.Add(loader);
						loader.Load();
					}
					
					InitializeBuddy();
				}, TaskContinuationOptions.ExecuteSynchronously);
				
			
			return new DownloadBoosterWaitEvent(this);
		}
		
		/// <summary>
		/// Looks up the named audio record and wraps it in a fresh loader. It then puts that clip
		/// and the loop flag on the booster's single channel, replacing any clip already set; the
		/// returned wait event watches that channel.
		/// </summary>
		protected SfxWaitEvent PlaySound(string audioName, bool loop = false)
		{
			var audioElementLoader = _mediaElementLoaderFactory.Create(MediaSet.LookupAudio(audioName, null));
			_boosterAudioChannel.AudioSource.Loop = loop;
			_boosterAudioChannel.AudioSource.Clip = ((AudioElement)audioElementLoader.MediaElement).Clip;
			return new SfxWaitEvent(_boosterAudioChannel);
		}
		
		#region update stuff
		/// <summary>
		/// Per-tick entry point. Move phases 3..6 and zoom phases 8..11 run their own step and skip
		/// hovering, so during STATE_ZOOMED (10) ZoomStep matches no case and neither the bob nor
		/// the mouth glow updates. All other states, including STATE_MOVE_START and
		/// STATE_ZOOM_START, go through HoverStep, where those transitions begin.
		/// </summary>
		internal void HandleBuddy()
		{
			if (mainState >= STATE_MOVE_LOAD && mainState <= STATE_MOVE_RETURN)
			{
				MoveStep();
			}
			else if (mainState >= STATE_ZOOM_LOAD && mainState <= STATE_UNZOOMING)
			{
				ZoomStep();
			}
			else
			{
				if (saying)
				{	
					SayCheck();
				}
				HoverStep();
			}
			
			// Waiting stays set while hovering and speaking, in any move phase 2..6, in zoom
			// phases 7..9, while unzooming, or while hovering with pointState in 0..2 or 4..5.
			// Otherwise it is cleared, so STATE_ZOOMED, STATE_POINTING and STATE_INVALID all
			// release the wait.
			if (Waiting)
			{
				if (mainState != STATE_HOVERING || !saying)
				{
					if (mainState < STATE_MOVE_START || mainState > STATE_MOVE_RETURN)
					{					
						if (mainState < STATE_ZOOM_START || mainState > STATE_ZOOMING)
						{
							if (mainState != STATE_UNZOOMING)
							{
								if (mainState != STATE_HOVERING || pointState < STATE_POINT_START || pointState > STATE_POINT_TO)
								{
									if (mainState != STATE_HOVERING || pointState < STATE_UN_POINT_START || pointState > STATE_UN_POINT_TO)
									{
										Waiting = false;
									}
								}
							}
						}
					}
				}
			}
		}
		#endregion
		/// <summary>
		/// Builds the container with its mouth and glow children only when none exists, so later
		/// calls from BuddySay, StartZoom and StartMoveTo change nothing.
		/// </summary>
		protected void CreateMainSprites()
		{
			if (_mainSprite == null)
			{
				_mainSprite = _factory.RectangleFactory.Create(null);
				_mainSprite.ZIndex = BUDDY_LAYER_1ST;
				_mainSprite.ElementVisible = false;
				_mainSprite.ZIndex = 9999;
				
				mouth = _factory.RectangleFactory.Create(_mainSprite);
				mouth.Location = new Point(0, 0);
	
				mouthGlow = _factory.RectangleFactory.Create(_mainSprite);
				mouthGlow.Location = new Point(0, 0);
				mouthGlow.Opacity = 0;
	
				ResetSpritePriorities();
	
				idleEyes = null;
				// The pause before the first eye animation is counted from creation.
				lastIdleEyesTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
				idleEyesPlayNextFrame = false;
				lastIdleBlink = false;
	
				// A fresh character starts at (-200, 300), left of the 0..800 area that MoveStep
				// checks, and the bob baseline uses the same y.
				_mainSprite.Location = new Point(-200, 300);
				homeV = 300;
				
				_boosterAudioChannel.AudioSource.Volume = BUDDY_LOOP_VOLUME;
			}
		}
		/// <summary>
		/// Only the container is disposed here. The child references are dropped so that the next
		/// CreateMainSprites rebuilds everything.
		/// </summary>
		protected void DestroyMainSprites()
		{
			if (_mainSprite != null)
			{
				_mainSprite.Dispose();
			}
			_mainSprite = null;
			currentIdleSprite = null;
			idleEyes = null;
			pointAtSprite = null;
			pointingSprite = null;
			unPointSprite = null;
			moveTurnSprite = null;
			movingSprite = null;
			moveReturnSprite = null;
			zoomingInSprite = null;
			zoomedInSprite = null;
			zoomingOutSprite = null;
			mouth = null;
			mouthGlow = null;
		}
		/// <summary>
		/// Fixed stacking: idle 131, eyes 132, the three-phase move, point and zoom sets at
		/// 133..135, mouth 137 and glow 138. Call this after creating any of these sprites so the
		/// new sprite gets its layer; null slots are skipped.
		/// </summary>
		protected void ResetSpritePriorities()
		{
			if (currentIdleSprite != null) currentIdleSprite.ZIndex = BUDDY_LAYER_1ST + 1;
			if (idleEyes != null) idleEyes.ZIndex = BUDDY_LAYER_1ST + 2;
			if (pointAtSprite != null) pointAtSprite.ZIndex = BUDDY_LAYER_1ST + 3;
			if (pointingSprite != null) pointingSprite.ZIndex = BUDDY_LAYER_1ST + 4;
			if (unPointSprite != null) unPointSprite.ZIndex = BUDDY_LAYER_1ST + 5;
			if (moveTurnSprite != null) moveTurnSprite.ZIndex = BUDDY_LAYER_1ST + 3;
			if (movingSprite != null) movingSprite.ZIndex = BUDDY_LAYER_1ST + 4;
			if (moveReturnSprite != null) moveReturnSprite.ZIndex = BUDDY_LAYER_1ST + 5;
			if (zoomingInSprite != null) zoomingInSprite.ZIndex = BUDDY_LAYER_1ST + 3;
			if (zoomedInSprite != null) zoomedInSprite.ZIndex = BUDDY_LAYER_1ST + 4;
			if (zoomingOutSprite != null) zoomingOutSprite.ZIndex = BUDDY_LAYER_1ST + 5;
			if (mouth != null) mouth.ZIndex = BUDDY_LAYER_1ST + 7;
			if (mouthGlow != null) mouthGlow.ZIndex = BUDDY_LAYER_LAST;
		}

		#region Move & Zoom
		/// <summary>
		/// The point (400, 300) becomes the sprite location (300, 200) after BuddyMoveTo's
		/// 100-pixel offset.
		/// </summary>
		protected void BuddyEnter()
		{
			BuddyMoveTo(400, 300);
			return;
		}
		protected void BuddyEnterTo(double x, double y)
		{
			BuddyMoveTo(x, y);
			return;
		}
		/// <summary>
		/// Exit moves reuse the entering path. destroyOnDone makes MoveStep dispose the sprites and
		/// stop the channel on arrival instead of resuming hover.
		/// </summary>
		protected void BuddyExit()
		{
			BuddyMoveTo(-200, 300);
			destroyOnDone = true;
			return;
		}
		protected void BuddyExitTo(double x, double y)
		{
			BuddyMoveTo(x, y);
			destroyOnDone = true;
			return;
		}
		protected void BuddyExitLeft()
		{
			BuddyExitTo(-200, 300);
			return;
		}
		/// <summary>
		/// The right, top and bottom exits target (900, 300), (400, -100) and (400, 700), each
		/// beyond the 800 by 600 area.
		/// </summary>
		protected void BuddyExitRight()
		{
			BuddyExitTo(900, 300);
			return;
		}
		protected void BuddyExitTop()
		{
			BuddyExitTo(400, -100);
			return;
		}
		protected void BuddyExitBottom()
		{
			BuddyExitTo(400, 700);
			return;
		}
		#endregion
		#region Audio
		/// <summary>
		/// Marks speech active. HandleBuddy then runs SayCheck on each hovering tick, and HoverStep
		/// holds back move and zoom starts.
		/// </summary>
		protected void PrepareToSay(string audioType, AudioSequence audioSequence)
		{
			saying = true;
		}
		/// <summary>
		/// Sprites are created first because SayCheck writes to mouthGlow on the next tick. The two
		/// handlers are removed again by ResetBuddyAudioVars when the sequence stops.
		/// </summary>
		protected void BuddySay(AudioSequence audioSequence)
		{
			CreateMainSprites();

			PrepareToSay("default", audioSequence);
			_audioSequence = audioSequence;
			_audioSequence.Started += AudioSequenceStarted;
			_audioSequence.Stopped += AudioSequenceStopped;

			_audioManager.PlayInstruction(_audioSequence, false);
		}
		void AudioSequenceStarted (object sender, AudioSequenceEventArgs e)
		{
		}

		void AudioSequenceStopped (object sender, AudioSequenceEventArgs e)
		{
			// the instructions may be playing on the same booster instance currently
			// receiving block instructions, so we use saying == true as an indicator.
			if (saying)
			{
				ResetBuddyAudioVars();
			}
		}

		/// <summary>
		/// Requires _audioSequence to be set, which only BuddySay does; afterwards the next
		/// SayAndWait subscribes afresh.
		/// </summary>
		protected void ResetBuddyAudioVars()
		{
			saying = false;
			_audioSequence.Started -= AudioSequenceStarted;
			_audioSequence.Stopped -= AudioSequenceStopped;
			_audioSequence = null;
		}
		
		/// <summary>
		/// Gives the mouth glow a random opacity in [0, 1) on every tick, so the mouth flickers
		/// while speech plays.
		/// </summary>
		protected void SayCheck()
		{
			Random r = new Random();
			mouthGlow.Opacity = r.NextDouble();
			return;
		}
		#endregion
		#region Zoom
		/// <summary>
		/// Only flags the request. HoverStep calls StartZoom once the bob is near the start of its
		/// cycle, no eye animation runs and no speech is active.
		/// </summary>
		protected void BuddyZoomToShow()
		{
			mainState = STATE_ZOOM_START;
			return;
		}

		/// <summary>
		/// Creates the full-screen graphic hidden at (0, 0) on first use and reuses it afterwards;
		/// ZoomStep takes over from STATE_ZOOM_LOAD.
		/// </summary>
		protected void StartZoom()
		{
			CreateMainSprites();

			if (zoomedInSprite == null)
			{
				zoomedInSprite = _factory.GraphicFactory.Create(MediaSet, "Booster_screen", null, false);
				zoomedInSprite.ElementVisible = false;

				zoomedInSprite.Location = new Point(0, 0);
			}

			ResetSpritePriorities();
			mainState = STATE_ZOOM_LOAD;
			return;
		}
		
		/// <summary>
		/// Shows the outro from its first tick and hides the full-screen graphic. It also records
		/// the start time and current volume that ZoomStep uses for timing and fading.
		/// </summary>
		protected void BuddyUnZoom()
		{
			if (zoomingOutSprite != null) // if doing things in intended order it won't be null but test just in case
			{
				zoomingOutSprite.Seek(TimeSpan.FromTicks(1)); // to TimeSpan
				zoomingOutSprite.ElementVisible = true;
			}
			zoomedInSprite.ElementVisible = false;
			
			startMoveTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
			topVolume = _boosterAudioChannel.AudioSource.Volume;
			
			mainState = STATE_UNZOOMING;
			return;
		}
		
		/// <summary>
		/// curSecs is the time since startMoveTime, which STATE_ZOOM_LOAD and BuddyUnZoom reset.
		/// </summary>
		protected void ZoomStep()
		{	
			double curMillis = DateTime.Now.TimeOfDay.TotalMilliseconds;
			double curSecs = Convert.ToDouble((curMillis - startMoveTime) / 1000);

			switch(mainState)
			{
			// First zoom tick: the idle body and the mouth are hidden before any zoom animation
			// shows.
			case STATE_ZOOM_LOAD:
				if (currentIdleSprite != null)
				{
					currentIdleSprite.Dispose();
					currentIdleSprite = null;
				}
				
				mouth.ElementVisible = false;
				mouthGlow.ElementVisible = false;
				mainState = STATE_ZOOMING;
				startMoveTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
				break;
				
			// While a zoom-in animation plays, frames 1..17 slide it from the character toward the
			// screen centre (400, 300), less half its size. For example, frame 9 applies 8/17 ≈
			// 0.47 of the offset. Later frames place it at (-X, -Y) of the container. When nothing
			// is playing, the full-screen graphic is shown and the state becomes STATE_ZOOMED.
			case STATE_ZOOMING:
				if (zoomingInSprite != null && zoomingInSprite.IsPlaying)
				{
					double xDiff = 400 - _mainSprite.X;
					double yDiff = 300 - _mainSprite.Y;
					int curFrame = zoomingInSprite.CurrentFrame;
					
					if (curFrame <= 17) // 17 is half of the zoomingIn animation (34 frames)
					{
						double proportion = Convert.ToDouble((curFrame - 1) / 17d);
						
						zoomingInSprite.Location = new Point(
							(xDiff * proportion) - (zoomingInSprite.Width/2),
							(yDiff * proportion) - (zoomingInSprite.Height/2)
						);
					}
					else
					{
						zoomingInSprite.Location = new Point(-_mainSprite.X, -_mainSprite.Y);
					}
						
					// The volume starts at 0.25 and drops by 0.2 per second, with the drop taken
					// modulo 1; after 0.5 s it is 0.15.
					_boosterAudioChannel.AudioSource.Volume = (float)(IDLE_ACCEL_LEG_TIME - (curSecs * ZOOM_INC_VOL_RATE % 1));
				}
				else
				{
					zoomedInSprite.ElementVisible = true;
					if (zoomingInSprite != null)
					{
						zoomingInSprite.Dispose();
						zoomingInSprite = null;
					}
					mainState = STATE_ZOOMED;
				}
				break;
			// While the outro plays, its placement mirrors the zoom-in placement, using the
			// container's offset from the screen centre.
			case STATE_UNZOOMING:
				if (zoomingOutSprite != null && zoomingOutSprite.IsPlaying)
				{
	 				double xDiff = _mainSprite.X - 400;
					double yDiff = _mainSprite.Y - 300;
					// It appears for this animation start frame reports as 1, not 71, so we treat it in reverse order like zooming in & use the ugly formula
					int curFrame = Math.Min(0, zoomingOutSprite.TotalFrames - 18 + 1 - zoomingOutSprite.CurrentFrame);
					if (curFrame <= 17) // 17 is half of the zoomingIn animation (34 frames)
					{
						double proportion = Convert.ToDouble((curFrame - 1) / 17d);
						zoomingOutSprite.Location = new Point(-(xDiff * proportion), -(yDiff * proportion));
					}
					else
					{
						zoomingOutSprite.Location = new Point(-xDiff, -yDiff);
					}
					_boosterAudioChannel.AudioSource.Volume = (float)(IDLE_ACCEL_LEG_TIME - (curSecs * ZOOM_INC_VOL_RATE % 1));
				}
				else
				{
					// Once the outro ends, the mouth returns and the state drops back to hovering
					// with pointing cleared. The eye timer then restarts and the channel returns
					// to the loop volume.
					ResetSpritePriorities();
					mouth.ElementVisible = true;
					mouthGlow.ElementVisible = true;
					if (zoomingOutSprite != null)
					{
						zoomingOutSprite.Dispose();
						zoomingOutSprite = null;
					}
					mainState = STATE_HOVERING;
					pointState = STATE_POINT_INVALID;
					lastIdleEyesTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
					_boosterAudioChannel.AudioSource.Volume = BUDDY_LOOP_VOLUME;
				}
				break;
			}
		}
		#endregion
		#region Point
		/// <summary>
		/// Curve parameter u (0..1) and its rate of change. midU and midUVelocity freeze both at
		/// the switch from accelerating to decelerating, which halfWay marks.
		/// </summary>
		private double curU = 0;
		private double curUVelocity = 0;
		private double midU = 0;
		private double midUVelocity = 0;
		private bool halfWay = false;
		#endregion
		#region Moving
		/// <summary>
		/// Converts the requested point to a sprite location by subtracting 100 on both axes, e.g.
		/// (400, 300) to (300, 200). If the sprite already sits there once both are rounded up,
		/// nothing changes and mainState stays as the caller left it. Otherwise the target waits in
		/// startMoveH and startMoveV until HoverStep calls StartMoveTo.
		/// </summary>
		protected void BuddyMoveTo(double locH_p, double locV_p)
		{
			double iLocH = locH_p - 100; // this is anchored conveniently at the CENTER of the sprite
			double iLocV = locV_p - 100;
	
			if (_mainSprite != null && Math.Ceiling(iLocH) == Math.Ceiling(_mainSprite.X) && Math.Ceiling(iLocV) == Math.Ceiling(_mainSprite.Y))
			{
				return;
			}
			mainState = STATE_MOVE_START;
			startMoveH = iLocH;
			startMoveV = iLocV;
		}
		
		/// <summary>
		/// Builds the move from the current location. It picks the facing, creates the turn, travel
		/// and return animations, fits a cubic Bézier path and derives the acceleration of u.
		/// </summary>
		protected void StartMoveTo(double locH_p, double locV_p)
		{
			CreateMainSprites();
			double cX = _mainSprite.X;
			double cY = _mainSprite.Y;
			endH = locH_p;
			endV = locV_p;
			double xDelta = endH - cX;
			double yDelta = endV - cY;
			double dist = Math.Sqrt(xDelta * xDelta + yDelta * yDelta);
			
			// Leftward moves face π. Purely vertical moves face π when going down and 0 when going
			// up, and every rightward move faces 0.
			if (xDelta < 0)
			{
				moveFacing = Math.PI;
			}
			else if (xDelta == 0)
			{
				moveFacing = yDelta > 0 ? Math.PI : 0;
			}
			else if (yDelta < 0)
			{
				moveFacing = 0;
			}
			else
			{
				moveFacing = 0;
			}
			
			int facing = moveFacing == 0 ? 0 : 1;

			moveTurnSprite = _factory.AnimationFactory.Create(MediaSet, MOVE_TURN_ANIMS[facing], _mainSprite);
			moveTurnSprite.ElementVisible = false;
			moveTurnSprite.Location = new Point(0, 0);
			
			movingSprite = _factory.AnimationFactory.Create(MediaSet, MOVING_ANIMS[facing], _mainSprite);
			movingSprite.ElementVisible = false;
			movingSprite.Location = new Point(0, 0);
			
			moveReturnSprite = _factory.AnimationFactory.Create(MediaSet, MOVE_RETURN_ANIMS[facing], _mainSprite);
			moveReturnSprite.ElementVisible = false;
			moveReturnSprite.Location = new Point(0, 0);
			
			ResetSpritePriorities();
			
			// Each inner control point sits on the row of its own end, so the path leaves and
			// arrives horizontally. Their horizontal offset is |xDelta| / 2 clamped to 50..200,
			// toward the target from the start and back from the end. From (-200, 300) to (300,
			// 200), xDelta = 500 gives an offset of 200. The points are then (-200, 300), (0,
			// 300), (100, 200) and (300, 200).
			double cBX1 = cX + Math.Min(MOVE_BZ_CTRL_PNT_D, Math.Max(Math.Abs(xDelta / 2), MOVE_BZ_CTRL_PNT_MIN)) * (xDelta == 0 ? yDelta < 0 ? 1 : -1 : xDelta > 0 ? 1 : -1); // * opposite direction of endH to cX
			double cBX2 = endH + Math.Min(MOVE_BZ_CTRL_PNT_D, Math.Max(Math.Abs(xDelta / 2), MOVE_BZ_CTRL_PNT_MIN)) * (xDelta == 0 ? yDelta < 0 ? -1 : 1 : xDelta > 0 ? -1 : 1); // * opposite direction of cX to endH

			BezierInit(new List<List<double>>(new List<double>[] {
				new List<double>( new double[] { cX, cY } ), new List<double>( new double[] { cBX1, cY } ),
				new List<double>( new double[] { cBX2, endV } ), new List<double>( new double[] { endH, endV } ),
			}));
			
			// we use dist * 1.2 for distance traveled to make room for curve in the path
			curveAccel = BUDDY_ACCELERATION / (dist * MOVE_BZ_DISTANCE_MULTIPLIER);

			// In the example, dist ≈ 510, so curveAccel = 5000 / 612 ≈ 8.2 per second squared.
			mainState = STATE_MOVE_LOAD;												
		}
		
		private double RadiansToDegrees(double radians)
		{
			return radians * (180 / Math.PI);
		}
		
		/// <summary>
		/// Advances one move phase per tick. curSecs counts from startMoveTime, and lastMillis
		/// keeps this tick's time for the switch to deceleration.
		/// </summary>
		protected void MoveStep()
		{
			double curMillis = DateTime.Now.TimeOfDay.TotalMilliseconds;
			double curSecs = Convert.ToDouble((curMillis - startMoveTime) / 1000);
			
			switch (mainState)
			{
			// The turn animation is played only when the sprite lies within 0..800 by 0..600.
			case STATE_MOVE_LOAD:
				if (currentIdleSprite != null)
				{
					currentIdleSprite.Dispose();
					currentIdleSprite = null;
				}
				mouth.ElementVisible = false;
				mouthGlow.ElementVisible = false;
				moveTurnSprite.ElementVisible = true;
				if (_mainSprite.X >= 0 && _mainSprite.X < 800 && _mainSprite.Y >= 0 && _mainSprite.Y < 600)
				{
					moveTurnSprite.Seek(1, true);
					moveTurnSprite.Play(true, -1, -1);
				}
				mainState = STATE_MOVE_TURN;
				break;
				
			case STATE_MOVE_TURN:
				// when it's done, do the new thing
				if (!moveTurnSprite.IsPlaying)
				{
					movingSprite.ElementVisible = true;
					movingSprite.Seek(1, true);
					movingSprite.Play(true, -1, -1);
					moveTurnSprite.ElementVisible = false;
					// Timing restarts when travel begins, so the acceleration formula starts from
					// u = 0. The jetpack loop is set up if the channel is idle. If the channel is
					// already playing, an exit silences it and any other move varies its volume.
					startMoveTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
					mainState = STATE_MOVING;
					curU = 0;
					halfWay = false;
					varyVolume = false;
					if (!_boosterAudioChannel.AudioSource.IsPlaying)
					{
						PlaySound("Booster_jetpack", true);
					}
					else if (destroyOnDone)
					{
						_boosterAudioChannel.AudioSource.Volume = 0;
					}
					else
					{
						varyVolume = true;
					}
				}
				break;
				
			// Travel continues until the sprite's rounded position equals the rounded target.
			case STATE_MOVING:
				if (moveTurnSprite != null)
				{
					moveTurnSprite.Dispose();
					moveTurnSprite = null;
				}
				double cX = _mainSprite.X;
				double cY = _mainSprite.Y;
				if (Math.Round(cX) != Math.Round(endH) || Math.Round(cY) != Math.Round(endV)) // acceleration phase
				{
					if (curU <= 0.5) // accelerate up to the top of path
					{
						// Constant acceleration from rest gives u = a t² / 2, clamped to 0..1.
						// With a ≈ 8.2, u passes 0.5 after about 0.35 s at a rate near 2.9.
						curU = Math.Min(1, Math.Max(0, 0.5 * curveAccel * curSecs * curSecs));
						curUVelocity = Math.Max(0, curveAccel * curSecs);
						if (varyVolume)
						{
							// set audio volume according to curSecs
							_boosterAudioChannel.AudioSource.Volume = (float)(IDLE_ACCEL_LEG_TIME + (curSecs * MOVE_INC_VOL_RATE % 1));
						}
					}
					else // decelerate
					{
						if (!halfWay) // transition from acceleration to deceleration phase
						{
							halfWay = true;
							// The clock restarts at the previous tick, which is when curU and
							// curUVelocity were last computed, so deceleration continues from
							// exactly that state.
							startMoveTime = lastMillis;
							curSecs = Convert.ToDouble((curMillis - startMoveTime) / 1000);
							topVolume = _boosterAudioChannel.AudioSource.Volume;
							midU = curU;
							midUVelocity = curUVelocity;
							// Chosen so that constant deceleration brings the rate to zero exactly
							// at u = 1. From u = 0.5 at rate 2.86, this gives about -8.2, the
							// mirror of the accelerating half.
							curveAccel = -Convert.ToDouble((midUVelocity * midUVelocity) / (2 * (1 - midU))); // so that we get to 1 and no higher
						}
						curU = Math.Min(1, Math.Max(0, midU + (midUVelocity * curSecs) + (0.5 * curveAccel * curSecs*curSecs)));
						curUVelocity = Math.Max(0, midUVelocity + (curveAccel * curSecs));
						// Once the rate clamps to zero, u is forced to 1. The sprite then lands
						// exactly on the last control point, and the rounded-position test ends
						// travel on the next tick.
						if (curUVelocity == 0)
							curU = 1;
						if (varyVolume)
						{
							// The volume falls from the peak it reached while accelerating.
							_boosterAudioChannel.AudioSource.Volume = (float)(topVolume - (curSecs * MOVE_INC_VOL_RATE % 1));
						}
					}
				
					List<double> point = BezierPoint(curU);
					_mainSprite.Location = new Point(point[0], point[1]);
					List<double> slope = BezierSlope(curU);
					
					// Heading in degrees within 0..360, with y growing downward. A leftward slope
					// adds 180, a vertical slope gives 90 for down and 270 for up, and a rightward
					// upward slope adds 360. At u = 0 in the example the slope is 3 × ((0, 300) -
					// (-200, 300)) = (600, 0), so the angle is 0.
					double angle;
					if (slope[0] < 0)
					{
						angle = RadiansToDegrees(Math.Atan(slope[1] / slope[0]) + Math.PI);
					}
					else if (slope[0] == 0)
					{
						angle = RadiansToDegrees(slope[1] > 0 ? (Math.PI / 2) : (Math.PI * 1.5));
					}
					else if (slope[1] < 0)
					{
						angle = RadiansToDegrees(Math.Atan(slope[1] / slope[0]) + 2 * Math.PI);
					}
					else
					{
						angle = RadiansToDegrees(Math.Atan(slope[1] / slope[0]));
					}
	
					// For moveFacing π the angle is measured from leftward: 180 is removed and
					// wrapped into 0..360, so a straight leftward slope gives 0.
					if (moveFacing == Math.PI)
					{
						angle -= 180;
						if (angle < 0)
						{
							angle += 360;
						}
					}
					
					// Rotates about the animation's natural centre, and only when the angle has
					// changed.
					if (movingSprite.Rotation != angle)
					{
						movingSprite.Rotate(angle, new Point(movingSprite.NaturalWidth / 2, movingSprite.NaturalHeight / 2), false, Axis.Z);
					}
				}
				else
				{
					// Arrival. The return animation plays only within the 800 by 600 area, and a
					// varied volume goes back to the loop level.
					moveReturnSprite.ElementVisible = true;
					
					// special case, if we pass right by the edge of the screen, we have to force them back...
					if (_mainSprite.X >= 0 && _mainSprite.X < 800 && _mainSprite.Y >= 0 && _mainSprite.Y < 600)
					{
						moveReturnSprite.Seek(TimeSpan.FromTicks(1)); // to TimeSpan
						moveReturnSprite.Play(true, -1, -1);
					}
					movingSprite.ElementVisible = false;
					mainState = STATE_MOVE_RETURN;
					
					if (varyVolume)
					{
						_boosterAudioChannel.AudioSource.Volume = BUDDY_LOOP_VOLUME;
					}
				}
				break;

			// After the return animation finishes, an exit disposes everything, marks the
			// character invalid and stops the looping channel. Otherwise a new idle animation
			// takes over, and the arrival y becomes the new bob baseline homeV.
			case STATE_MOVE_RETURN:
				if (movingSprite != null)
				{
					movingSprite.Dispose();
					movingSprite = null;
				}
				// when it's done, do the new thing
				if (!moveReturnSprite.IsPlaying)
				{
					if (destroyOnDone)
					{
						moveReturnSprite.Dispose();
						moveReturnSprite = null;
						DestroyMainSprites();
						destroyOnDone = false;
						mainState = STATE_INVALID;
						
						_boosterAudioChannel.AudioSource.Loop = false;
						_boosterAudioChannel.AudioSource.Stop();
					}
					else
					{						
						currentIdleSprite = _factory.AnimationFactory.Create(MediaSet, "Booster_idle", _mainSprite);
						currentIdleSprite.Location = new Point(0, 0);
	
						ResetSpritePriorities();
	
						mouth.ElementVisible = true;
						mouthGlow.ElementVisible = true;
						homeV = _mainSprite.Y;
	
						moveReturnSprite.Dispose();
						moveReturnSprite = null;
	
						mainState = STATE_HOVERING;
						pointState = STATE_POINT_INVALID;
						lastIdleEyesTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
					}
				}
				break;
			}
			// Recorded on every tick, including phases that ignore timing, so the deceleration
			// switch always has the previous tick's time.
			lastMillis = curMillis;
		}
		#endregion
		
		#region Movement animation stuff
		/// <summary>
		/// Control points stored as [x, y] pairs, and their binomial weights. BezierInit fills
		/// these, and BezierPoint and BezierSlope read them.
		/// </summary>
		private List<List<double>> _bzCtrlPts;
		private List<double> _bzCoef;

		/// <summary>
		/// For each i the weight starts as n! / i!, built by multiplying n down to i + 1, and is
		/// then divided by (n - i)! one factor at a time with rounding to int. With four points n =
		/// 3: i = 0 gives 6 / 3 / 2 = 1, i = 1 gives 6 / 2 = 3, i = 2 gives 3 and i = 3 gives 1.
		/// </summary>
		protected void BezierInit(List<List<double>> controlPoints)
		{
			_bzCtrlPts = controlPoints;

			int num = _bzCtrlPts.Count - 1;											// curve degree
			_bzCoef = new List<double>(num);
			
			for (int i = 0; i <= num; i++)											// Binomial Factors
			{
				_bzCoef.Add(1);
				_bzCoef[i] = 1;														// compute n factorial
				for(int j = num; j >= i + 1; j--)
				{
					_bzCoef[i] = _bzCoef[i] * j;
				}
				
				for( int j = num - i; j >= 2; j--)
				{
					_bzCoef[i] = Convert.ToInt32(_bzCoef[i] / j);
				}
			}
		}
		
		/// <summary>
		/// Bernstein sum in which each control point is weighted by C(n, i) u^i (1 - u)^(n - i). u
		/// = 0 returns the first control point and u = 1 the last.
		/// </summary>
		protected List<double> BezierPoint(double u)	// IN 0..1
		{
			double x = 0;														// set scene for our loop
			double y = 0;
			int num = _bzCtrlPts.Count - 1;

			for( int i = 0; i <= num; i++ )											// Loop from 0 through num
			{
				double B_bzCoef = _bzCoef[i];										
				
				for( int j = 1; j <= i; j++) 
				{
					B_bzCoef = B_bzCoef * u;										// B_bzCoef = BCoeff[i] * u^i
				}
				
				for( int j = 1; j <= num - i; j++)
				{
					B_bzCoef = B_bzCoef * (1 - u);									// B_bzCoef * u^i     * (1-u)^(num-i)
				}
				
				x += _bzCtrlPts[i][0] * B_bzCoef;									// Do something with point on curve
				y += _bzCtrlPts[i][1] * B_bzCoef;
			}
			
			return new List<double>( new double[] { x, y } );
		}
		
		//solve for curve-u we need slope, this should be an algorithm similar to BezierPoint()
		protected List<double> BezierSlope(double u)	// IN 0..1
		{
			double xSlope = 0;													// set scene for our loop
			double ySlope = 0;
			int num = _bzCtrlPts.Count - 1;

			// Uses the derivatives of the four cubic Bernstein weights. Only four-point curves,
			// which StartMoveTo always builds, get a real slope; any other count returns (0, 0).
			if (num == 3)
			{
				for (int i = 0; i <= num; i++)
				{
					double B = 0;
					switch (i)
					{
					case 0:
						B = -3 * (1-u) * (1-u);
						break;
					case 1:
						B = 3 * (1-u) * (1-u) - 3 * u * 2 * (1-u);
						break;
					case 2:
						B = 6 * u * (1-u) - 3 * u * u;
						break;
					case 3:
						B = 3 * u * u;
						break;
					}
				
					xSlope += _bzCtrlPts[i][0] * B;									// Do something with point on curve (partial derivatives)
					ySlope += _bzCtrlPts[i][1] * B;
				}
				
				return new List<double>( new double[] { xSlope, ySlope } );
			}
			
			return new List<double>( new double[] { 0, 0 } );
		}
		#endregion
		#region Pointing

		/// <summary>
		/// Stores the target with the same 100-pixel offset as BuddyMoveTo, so the delta in
		/// StartPointAt compares like with like. HoverStep starts the point when the idle animation
		/// is near its wrap and no eye animation runs.
		/// </summary>
		protected void BuddyPointAt(double x, double y)
		{
			pointState = STATE_POINT_START;
			startPointH = x - 100;
			startPointV = y - 100;
		}
		
		protected void StartPointAt()
		{
			// do the math to figure out which animations to use and load them
			double deltaX = startPointH - _mainSprite.X;
			double deltaY = startPointV - _mainSprite.Y;

			// Direction to the target in 0..2π with y pointing down, so π/2 is straight down and
			// 3π/2 straight up.
			double pointAngle;
			if (deltaX < 0) // facing left
			{
				pointAngle = Math.Atan(deltaY / deltaX) + Math.PI;
			}
			else if (deltaX == 0) // pointing down or up
			{
				pointAngle = deltaY > 0 ? Math.PI / 2 : Math.PI * 3 / 2; // down or up
			}
			else // facing right
			{
				pointAngle = deltaY <= 0 // up
				? Math.Atan(deltaY / deltaX) + Math.PI * 2
				  : Math.Atan(deltaY / deltaX);
			}
			
			// Rounds to the nearest multiple of π/4 and maps 0 to 2π, giving an index 1..8 into
			// the point lists. A target 100 right and 100 below gives π/4, index 1, the first
			// entries. A target level to the right gives 2π, index 8, the last entries.
			double cardinal = Convert.ToInt32(pointAngle / (Math.PI / 4)) * (Math.PI / 4);
			if (pointAngle - cardinal > Math.PI / 8)
			{
				cardinal += Math.PI / 4;
			}
			if (cardinal == 0)
			{
				cardinal = Math.PI * 2;
			}
			int animIndex = Convert.ToInt32(cardinal / (Math.PI / 4));
			
			pointAtSprite = _factory.AnimationFactory.Create(MediaSet, POINT_TO_ANIMS[animIndex - 1], _mainSprite);
			pointAtSprite.ElementVisible = false;
			pointAtSprite.Location = new Point(0, 0);

			pointingSprite = _factory.AnimationFactory.Create(MediaSet, POINTING_ANIMS[animIndex - 1], _mainSprite);
			pointingSprite.ElementVisible = false;
			pointingSprite.Location = new Point(0, 0);

			unPointSprite = _factory.AnimationFactory.Create(MediaSet, UNPOINT_ANIMS[animIndex - 1], _mainSprite);
			unPointSprite.ElementVisible = false;
			unPointSprite.Location = new Point(0, 0);

			ResetSpritePriorities();
			
			pointState = STATE_POINT_LOAD;
		}
		
		/// <summary>
		/// Only flags the request. HoverStep plays the unpoint animation at the next idle wrap,
		/// which needs pointingSprite and unPointSprite from an earlier StartPointAt.
		/// </summary>
		protected void BuddyUnPoint()
		{
			pointState = STATE_UN_POINT_START;
		}
		#endregion
		#region Hover Loop
		/// <summary>
		/// Runs on every tick outside the move and zoom steps. It restarts the idle animation,
		/// reads its frame to time transitions and starts pending moves, zooms and points at
		/// suitable frames. It then steps the pointing sequence, applies the bob and schedules eye
		/// animations.
		/// </summary>
		protected void HoverStep()
		{
			if (mainState == STATE_HOVERING)
			{
				if (pointState == STATE_POINT_INVALID || pointState == STATE_POINT_START)
				{
					if (currentIdleSprite == null)
					{
						ResetSpritePriorities();
					}
					else if (!currentIdleSprite.IsPlaying)
					{
						currentIdleSprite.ElementVisible = true;
						currentIdleSprite.Play(true, -1, -1);
					}
				}
			}
			
			// Without an idle animation both frame values stay 1, which counts as the start of a
			// cycle, so a first move or zoom can start at once.
			double curFrame = 1;
			double idleFrame = 1;
			if (currentIdleSprite != null)
			{
				curFrame = Convert.ToDouble(currentIdleSprite.CurrentFrame);
				// idleFrame is the position 1..24 within the bob cycle, with 0 mapped to 24.
				idleFrame = Convert.ToDouble(curFrame % IDLE_CYCLE_FRAMES);
				
				if (curFrame == 0)
				{
					curFrame = Convert.ToDouble(IDLE_CYCLE_FRAMES);
				}
				if (idleFrame == 0)
				{
					idleFrame = Convert.ToDouble(IDLE_CYCLE_FRAMES);
				}
			}
			
			// firstRowFeet holds within four frames of a bob-cycle wrap, where the bob offset is
			// near zero. isFirstLeg holds the same way near the wrap at curFrame 48.
			bool firstRowFeet = idleFrame >= 23 || idleFrame <= 4;
			bool isFirstLeg = curFrame >= 47 || curFrame <= 4;
			
			if (mainState == STATE_MOVE_START && firstRowFeet && idleEyes == null && !saying)
			{
				StartMoveTo(startMoveH, startMoveV);
			}
			else if (mainState == STATE_ZOOM_START && firstRowFeet && idleEyes == null && !saying)
			{
				StartZoom();
			}
			else if (mainState == STATE_HOVERING && pointState == STATE_POINT_START && isFirstLeg && idleEyes == null)
			{
				StartPointAt();
				
			}
			else if (mainState == STATE_HOVERING && pointState == STATE_POINT_LOAD)
			{
				// The idle animation is stopped, hidden and parked in prePointIdleSprite. The
				// pointing animations become currentIdleSprite, so the frame checks and the bob
				// follow them.
				prePointIdleSprite = null;
				if (currentIdleSprite != null)
				{
					currentIdleSprite.Stop();
					currentIdleSprite.ElementVisible = false;
					prePointIdleSprite = currentIdleSprite;
				}
				
				pointAtSprite.ElementVisible = true;
				pointAtSprite.Play(true, -1, -1);
				currentIdleSprite = pointAtSprite;
				pointState = STATE_POINT_TO;
			}
			else if (mainState == STATE_HOVERING && pointState == STATE_POINT_TO && !currentIdleSprite.IsPlaying)
			{
				// The held pointing animation loops until BuddyUnPoint.
				pointingSprite.ElementVisible = true;
				pointingSprite.Loop = true;
				pointingSprite.Play(true, -1, -1);
				currentIdleSprite = pointingSprite;
				pointAtSprite.Dispose();
				pointAtSprite = null;
				pointState = STATE_POINTING;
			}
			else if (mainState == STATE_HOVERING && pointState == STATE_UN_POINT_START && isFirstLeg)
			{
				unPointSprite.ElementVisible = true;
				unPointSprite.Seek(1, true);
				unPointSprite.Play(true, -1, -1);
				currentIdleSprite = unPointSprite;
				pointingSprite.Dispose();
				pointingSprite = null;
				pointState = STATE_UN_POINT_TO;
			}
			else if (mainState == STATE_HOVERING && pointState == STATE_UN_POINT_TO && !currentIdleSprite.IsPlaying)
			{
				// Restores the parked idle animation or builds a new one. Seeking to frame 25
				// lands one cycle in, at position 25 mod 24 = 1. The top of HoverStep starts it
				// again on a later tick if it is not playing, because pointState is back to
				// invalid.
				if (prePointIdleSprite != null)
				{
					currentIdleSprite = prePointIdleSprite;
				}
				else
				{
					currentIdleSprite = _factory.AnimationFactory.Create(MediaSet, "Booster_idle", _mainSprite);
					currentIdleSprite.ChangeParentTo(_mainSprite, false);
					currentIdleSprite.Location = new Point(0, 0);
					
					ResetSpritePriorities();
				}
				
				currentIdleSprite.Seek(Convert.ToInt32(IDLE_CYCLE_FRAMES) + 1, true); // the 24
				currentIdleSprite.ElementVisible = true;

				unPointSprite.Dispose();
				unPointSprite = null;
				prePointIdleSprite = null;
				pointState = STATE_POINT_INVALID;
				lastIdleEyesTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
			}
			else if (currentIdleSprite != null)
			{
				// For the pointing animations the bob position is shifted by 12 frames, half a
				// cycle.
				if (currentIdleSprite == pointingSprite || currentIdleSprite == unPointSprite)
				{
					idleFrame = Convert.ToInt32((idleFrame + (IDLE_CYCLE_FRAMES/2)) % IDLE_CYCLE_FRAMES);
				}
				if (idleFrame == 0)
				{
					idleFrame = Convert.ToInt32(IDLE_CYCLE_FRAMES);
				}
				
				// Piecewise parabola over four legs, where pLeg is the progress within the current
				// leg. Offsets from homeV are 0 at frame 24, 3 at frame 6, 6 at frame 12 and 3 at
				// frame 18. For example, frame 3 gives 48 × 0.125² = 0.75.
				double proportion = idleFrame / IDLE_CYCLE_FRAMES;
				
				double leg = Math.Min(3, Convert.ToInt32(idleFrame / 6));
				double pLeg = proportion - (IDLE_ACCEL_LEG_TIME * leg);
				double moveY;
				if (leg == 0) // rising accel
				{
					moveY = homeV + IDLE_FRAMES * pLeg * pLeg;
				}
				else if (leg == 1) // rising decel
				{
					moveY = homeV + IDLE_ACCEL_LEG_MOVE + IDLE_TOP_VELOCITY * pLeg - IDLE_FRAMES * pLeg * pLeg;
				}
				else if (leg == 2) // lower accel
				{
					moveY = homeV + (IDLE_ACCEL_LEG_MOVE * 2) - IDLE_FRAMES * pLeg * pLeg;
				}
				else // lower decel
				{
					moveY = homeV + (IDLE_ACCEL_LEG_MOVE) - IDLE_TOP_VELOCITY * pLeg + IDLE_FRAMES * pLeg * pLeg;
				}
								
				_mainSprite.Location = new Point(_mainSprite.X, moveY);
				
				// A new eye animation starts playing one tick after it is created. A finished one
				// is disposed and restarts the pause timer.
				if (idleEyes != null)
				{
					if (idleEyesPlayNextFrame)
					{
						idleEyes.Play(true, -1, -1);
						idleEyesPlayNextFrame = false;
					}
					else if (!idleEyes.IsPlaying)
					{
						idleEyes.Dispose();
						idleEyes = null;
						lastIdleEyesTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
					}
				}
					
				if (idleEyes == null && mainState == STATE_HOVERING && pointState == STATE_POINT_INVALID)
				{
					// The pause threshold, IDLE_EYES_MIN plus a fresh draw from _randomFactory, is
					// recomputed on every tick. Eye animations start only while hovering without
					// pointing.
					int waitSecs = IDLE_EYES_MIN + _randomFactory.Next(IDLE_EYES_MAX - IDLE_EYES_MIN + 1);
					if (DateTime.Now.TimeOfDay.TotalMilliseconds - lastIdleEyesTime > waitSecs * 1000)
					{
						// After a non-blink the next choice is always a blink; after a blink, a
						// draw from Next(5) of 3 or less keeps blinking.
						lastIdleBlink = lastIdleBlink ? _randomFactory.Next(5) <= 3 : true;
						string idleEyesName;
						if (lastIdleBlink)
						{
							idleEyesName = IDLE_EYES_BLINK[_randomFactory.Next(IDLE_EYES_BLINK.Count - 1)];
						}
						else
						{
							idleEyesName = IDLE_EYES_OTHER[_randomFactory.Next(IDLE_EYES_OTHER.Count - 1)];
						}
	
						idleEyes = _factory.AnimationFactory.Create(MediaSet, idleEyesName, _mainSprite);
						idleEyes.Location = new Point(0, 0);
	
						ResetSpritePriorities();
						
						idleEyesPlayNextFrame = true;
					}
				}
			}
		}
		
		/// <summary>
		/// Bob baseline y, set when the sprites are created and again on each arrival.
		/// </summary>
		private double homeV;
		private bool idleEyesPlayNextFrame;
		private bool lastIdleBlink;
		/// <summary>
		/// Milliseconds of the current day at which the last eye animation ended or the pause
		/// restarted.
		/// </summary>
		private double lastIdleEyesTime;
		private double lastMillis;
		/// <summary>
		/// Shared clock origin, in milliseconds of the current day, for MoveStep and ZoomStep.
		/// </summary>
		private double startMoveTime = 0;
		private double moveFacing = 0.0;
		private bool varyVolume = false;
		private double topVolume = 0;
		private bool saying;
		private double endH;
		private double endV;
		/// <summary>
		/// Acceleration of u: positive while speeding up, then replaced by a negative value at the
		/// halfway switch.
		/// </summary>
		private double curveAccel;
		/// <summary>
		/// Pending targets, already offset by 100, that wait for StartMoveTo or StartPointAt.
		/// </summary>
		private double startMoveH;
		private double startMoveV;
		private double startPointH;
		private double startPointV;
		
		/// <summary>
		/// Unregisters HandleBuddy first so no later tick touches the released channel or sprites,
		/// then releases both.
		/// </summary>
		public void Dispose()
		{
			_stateManager.UnRegisterAction(HandleBuddy);

			if (_boosterAudioChannel != null)
			{
				_boosterAudioChannel.Dispose();
			}
			
			DestroyMainSprites();
		}
		#endregion
	}
}
