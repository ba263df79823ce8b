/*
 * Animates a yak climbing a fixed five-step path and then parachuting down, and returns each stage
 * as a YakMoveWaitEvent the caller can wait on. JumpYak places and plays the jumping animation,
 * and the handlers wired in the constructor then slide it sideways to the landing spot, swap in
 * the landing animation and advance _currentLevel. Once SetUpParachutingAnimations has run, the
 * calls go PrepareToLaunch, Launch, ParachuteLand, then Dance. Reinitialize hides everything and
 * returns to the first step.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using Imagine.Interface.Factory;

namespace Imagine.Activities.YakkityYak
{
	public class YakObject
	{
		private readonly IAudioManager _audioManager;
		private readonly IGraphic _background;
		private IAnimation _parachutingYak;
		private IAnimation _parachuteLaunch;
		private IAnimation _parachuteLanding;
		private readonly IAnimation _landingYak;
		private readonly IAnimation _jumpingYak;
		private IAnimation _dancingYak;

		private readonly IAudio SFXjump;
		private readonly IAudio SFXland;
		private IAudio _sfXparaLaunch;
		private IAudio _sfXparaLand;

		private bool _initialized = false;
		/// <summary>
		/// Start point of each jump, indexed by _currentLevel; each X after the first equals the
		/// previous landing X and Y rises by 175 per step, e.g. landing 0 at (158, 675) leads to
		/// jump 1 at (158, 500).
		/// </summary>
		private readonly List<Point> _ptsJumpingYak = new List<Point>( new[]
		{
			new Point( -10, 675 ), new Point( 158, 500 ), new Point( 339, 325 ), new Point( 484, 150 ), new Point( 420, -25 ) 
		} );
		private readonly List<Point> _ptsLandingYak = new List<Point>(new[]
		{
			new Point( 158, 675 ), new Point( 339, 500 ), new Point( 484, 325 ), new Point( 420, 150 ), new Point( 284, -25 ) 
		} );

		private bool _flipped;
		/// <summary>
		/// Wanted facing per level; JumpYak flips both animations only when this differs from
		/// _flipped, so a fresh object flips at level 0 and back again at level 3.
		/// </summary>
		private readonly List<bool> _flipYakHorizontally = new List<bool>( new []
		{
			true, true, true, false, false
		} );
		private int _currentLevel;

		public YakObject( IAudioManager audioManager, IAnimation landingYak, IAnimation jumpingYak, IAudio landingSfx, IAudio jumpingSfx, IGraphic bg = null )
		{
			_audioManager = audioManager;
			_background = bg;

			_landingYak = landingYak;
			_landingYak.ChangeParentTo( _background );
			_jumpingYak = jumpingYak;
			_jumpingYak.ChangeParentTo( _background );
			// Both start unflipped so that _flipped, which starts false, matches their real
			// facing.
			if ( _landingYak.IsFlippedHorizontally ) _landingYak.FlipHorizontally();
			if ( _jumpingYak.IsFlippedHorizontally ) _jumpingYak.FlipHorizontally();

			SFXjump = jumpingSfx;
			SFXland = landingSfx;

			jumpingYak.Completed += ( s, e ) =>
			{
				// When the jump animation ends, slide horizontally to this level's landing X at
				// the same height; e.g. level 0 moves from X -10 to 158 with Y kept at 675.
				jumpingYak.MoveTo( new Point( _ptsLandingYak[_currentLevel].X, jumpingYak.Y ), 500 );
			};

			jumpingYak.MoveCompleted += ( s, e ) =>
			{
				jumpingYak.Visible = false;
				jumpingYak.Seek( 0, true );
				landingYak.Location = _ptsLandingYak[_currentLevel];
				landingYak.Visible = true;
				_audioManager.PlaySfx( SFXland, .5f, false, false );

				landingYak.Play();
				// Advancing only here means the event returned by JumpYak already holds this
				// level's landing point, while the next JumpYak reads the following entries.
				_currentLevel++;
			};

			_landingYak.Visible = false;
			_jumpingYak.Visible = false;

			_initialized = true;
			_currentLevel = 0;
		}

		public void Reinitialize()
		{
			if (!_initialized)
			{
				_landingYak.Visible = false;
				_jumpingYak.Visible = false;
				_initialized = true;
				_currentLevel = 0;
			}
			else
			{
				_landingYak.Visible = false;
				_jumpingYak.Visible = false;
				// SetUpParachutingAnimations assigns all four parachute animations together, so a
				// set _dancingYak stands for all of them.
				if (_dancingYak != null)
				{
					_dancingYak.Visible = false;
					_parachutingYak.Visible = false;
					_parachuteLaunch.Visible = false;
					_parachuteLanding.Visible = false;
				}
				
				_initialized = true;
				_currentLevel = 0;
			}
		}

		/// <summary>
		/// Requires _currentLevel below 5, the length of the point lists. The returned event waits
		/// on the landing animation, which the MoveCompleted handler later moves to that
		/// destination.
		/// </summary>
		public YakMoveWaitEvent JumpYak()
		{
			_landingYak.Visible = false;
			_landingYak.Seek( 0, true );
			var move = new YakMoveWaitEvent( _landingYak, _ptsLandingYak[_currentLevel], _audioManager );
			_jumpingYak.Location = _ptsJumpingYak[_currentLevel];

			if ( _flipYakHorizontally[_currentLevel] != _flipped )
			{
				_jumpingYak.FlipHorizontally();
				_landingYak.FlipHorizontally();
				_flipped = _flipYakHorizontally[_currentLevel];
			}

			_jumpingYak.Visible = true;
			_audioManager.PlaySfx( SFXjump, .5f, false, false );
			_jumpingYak.Play( true);

			return move;
		}

		public void SetUpParachutingAnimations( IAnimation parachutingYak, IAnimation parachuteLaunch, IAnimation parachuteLanding, IAnimation dance,
			IAudio paraLaunchSfx, IAudio paraLandSfx )
		{
			_parachutingYak = parachutingYak;
			_parachuteLaunch = parachuteLaunch;
			_parachuteLanding = parachuteLanding;
			_dancingYak = dance;

			_sfXparaLaunch = paraLaunchSfx;
			_sfXparaLand = paraLandSfx;

			_parachutingYak.Started += (s, e) =>
			{
				_parachuteLaunch.Visible = false;
			};
		}

		public void PrepareToLaunch()
		{
			_dancingYak.Visible = false;
			_parachutingYak.Visible = false;
			_parachuteLaunch.Visible = false;
			_parachuteLanding.Visible = false;

			_landingYak.Visible = false;
			_jumpingYak.Visible = false;

			_parachuteLaunch.Seek( 0, true );
			// Needs at least one finished jump because it reads the last landing point; after all
			// five it uses (284, -25) and places the launch at (246, -118).
			_parachuteLaunch.Location = new Point(_ptsLandingYak[_currentLevel - 1].X - 38, _ptsLandingYak[_currentLevel - 1].Y - 93);
			_parachuteLaunch.Visible = true;

			_parachutingYak.Location = _parachuteLaunch.Location;
		}

		public YakMoveWaitEvent Launch()
		{
			// The destination is the current location, so the location test already holds and the
			// event waits on the audio and the launch animation ending.
			var move = new YakMoveWaitEvent( _parachuteLaunch, _parachuteLaunch.Location, _audioManager );
			_parachuteLaunch.Play();
			_audioManager.PlaySfx( _sfXparaLaunch, .5f, false, false );

			return move;
		}

		public YakMoveWaitEvent ParachuteLand()
		{
			_parachuteLanding.Location = _parachutingYak.Location;
			var move = new YakMoveWaitEvent( _parachuteLanding, _parachuteLanding.Location, _audioManager );

			_parachutingYak.Stop();
			_parachutingYak.Visible = false;
			_parachuteLanding.Visible = true;
			_parachuteLanding.Play();
			_audioManager.PlaySfx( _sfXparaLand, .5f, false, false );

			return move;
		}

		public void Dance()
		{
			_parachuteLanding.Visible = false;
			_dancingYak.Location = new Point(_parachuteLanding.Location.X + 70, _parachuteLanding.Location.Y + 211);

			_dancingYak.Loop = true;
			_dancingYak.Visible = true;
			_dancingYak.Play();
		}


	}

	public class YakMoveWaitEvent : WaitEvent
	{

		private readonly IAnimation _animation;
		private readonly Point _destination;
		private readonly IAudioManager _audioManager;

		public bool Interrupted { get; set; }

		public YakMoveWaitEvent( IAnimation animation, Point destination, IAudioManager manager )
		{
			_animation = animation;
			_destination = destination;
			_audioManager = manager;
		}

		public override bool IsFinished
		{
			get
			{
				// All three must hold; Interrupt only skips the still-playing test, so the
				// position and the audio are still awaited.
				return _animation.Location == _destination && _audioManager.IsFinished && ( Interrupted || ! _animation.IsPlaying );
			}
		}

		public override void Interrupt()
		{
			_animation.Stop();
			Interrupted = true;
		}


	}
}
