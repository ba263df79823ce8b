/*
 * A balloon in the Match It Up activity built from a sprite with child graphics for the word,
 * highlight, pop animation and two strings, with presses and audio cues turned into highlight and
 * press state. Initialize must run after the sprites, audio and RandomFactory are assigned,
 * because it parents the child graphics, wires the events and creates the wander timer. The wander
 * timer drives both kinds of movement: an upward flight sets the interval to the flight time, and
 * later ticks drift the sprite randomly around the home location. Location, SlideTo and MoveTo
 * update that home point.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;

namespace Imagine.Activities.MatchItUp
{
	/// <summary>
	/// A standard balloon has a word on it and its associated audio
	/// </summary>
	public class Balloon : IDisposable
	{
		private const int WanderRadius = 5;
		private const int SpeedIncrement = 500;
		private const int ShortBalloonWanderTime = 2000;
		private const int LongBalloonWanderTime = 6500;
		private const int MinBalloonUpwardTime = 6000;
		private const int MaxBalloonUpwardTime = 10000;

		/// <summary>
		/// Backing delegate for Pressed, raised only after IntroPressed or AnswerPressed has been
		/// updated for the current press.
		/// </summary>
		private EventHandler<PressEventArgs> _pressed;
		/// <summary>
		/// The point that wander offsets are added to, which can differ from the sprite's live
		/// position while it drifts.
		/// </summary>
		private Point _homeLocation;

		private IActivityTimer _wanderTimer;

		public IGraphic BalloonSprite { get; set; }
		public IGraphic BalloonHighlightSprite { get; set; }
		public IGraphic TightString { get; set; }
		public IGraphic LooseString { get; set; }
		public IAnimation BalloonPop { get; set; }

		public IText Word { get; set; }
		public string Definition { get; set; }
		public IAudio WordAudio { get; set; }
		public IAudio DefinitionAudio { get; set; }
		public IAudio PopAudio { get; set; }

		public bool IntroPressed { get; private set; }
		public bool AnswerPressed { get; private set; }

		public bool IsWanderingUpwards { get; private set; }

		public IRandomFactory RandomFactory { get; set; }

		public event EventHandler<PressEventArgs> Pressed
		{
			add { this._pressed += value; }
			remove { this._pressed -= value; }
		}

		/// <summary>
		/// The getter returns the home point, not the sprite's current position, which may be
		/// displaced by up to the wander radius.
		/// </summary>
		public Point Location
		{
			get { return this._homeLocation; }
			set 
			{
				this.BalloonSprite.Location = value;
				this._homeLocation = value;
			}
		}

		public int ZIndex
		{
			get { return this.BalloonSprite.ZIndex;}
			set { this.BalloonSprite.ZIndex = value; }
		}

		public void Highlight()
		{
			this.BalloonSprite.Highlight();
		}

		public void Unhighlight()
		{
			this.BalloonSprite.Unhighlight();
		}

		public void Gray()
		{
			this.BalloonSprite.Gray();
		}

		public void Ungray()
		{
			this.BalloonSprite.Ungray();
		}

		public void StartFlashing()
		{
			this.BalloonSprite.StartFlashing();
		}

		public void StopFlashing()
		{
			this.BalloonSprite.StopFlashing();
		}

		public void Enable()
		{
			this.BalloonSprite.Enable();			
		}
		
		public void Disable()
		{
			this.BalloonSprite.Disable();
		}

		public WaitEvent SlideTo(Point point, int milliseconds)
		{
			// Random vertical jitter from the random factory's range of -10 to 10 keeps balloons
			// in a row from lining up exactly, and it is stored in the home point so wandering
			// centers on the jittered spot.
			var offset = this.RandomFactory.Next(-10, 10);
			this._homeLocation = point.AddY(offset);
			return this.BalloonSprite.SlideTo(this._homeLocation, milliseconds);
		}

		public WaitEvent MoveTo(Point point, int milliseconds, EaseType easeType)
		{
			var offset = this.RandomFactory.Next(-10, 10);
			this._homeLocation = point.AddY(offset);
			return this.BalloonSprite.MoveTo(this._homeLocation, milliseconds, easeType);			
		}

		public WaitEvent FadeOut(float milliseconds)
		{
			return this.BalloonSprite.FadeOut(milliseconds);
		}

		public void Initialize(IActivityTimerFactory activityTimerFactory)
		{
			// The first press sets IntroPressed and each later press sets AnswerPressed, so one
			// balloon needs two presses before it counts as answered.
			this.BalloonSprite.Pressed += (s, e) =>
			{
				if (this.IntroPressed)
				{
					this.AnswerPressed = true;
				}
				else
				{
					this.IntroPressed = true;
				}

				this._pressed.RaiseEvent(this, e);
			};

			// The highlight lasts from the start of the word audio until the definition audio
			// stops.
			this.WordAudio.Started += (s, e) => this.Highlight();
			this.DefinitionAudio.Stopped += (s, e) => this.Unhighlight();

			this.BalloonSprite.HighlightSprite = this.BalloonHighlightSprite;
			this.BalloonHighlightSprite.ChangeParentTo(this.BalloonSprite);
			// Centers the highlight, for example a 100-wide balloon and an 80-wide highlight give
			// x = 50 - 40 = 10.
			this.BalloonHighlightSprite.Location = new Point(this.BalloonSprite.Width / 2 - this.BalloonHighlightSprite.Width / 2, this.BalloonSprite.Height / 2 - this.BalloonHighlightSprite.Height / 2);

			this.BalloonPop.ChangeParentTo(this.BalloonSprite);
			this.BalloonPop.ZIndex = this.BalloonSprite.ZIndex + 1;
			this.BalloonPop.Location = new Point((this.BalloonSprite.Width - this.BalloonPop.Width) / 2, (this.BalloonSprite.Height - this.BalloonPop.Height) / 2);
			this.BalloonPop.Visible = false;

			this.Word.ChangeParentTo(this.BalloonSprite);
			this.Word.Width = this.BalloonSprite.Width;
			this.Word.Location = new Point(0, 30);
			this.Word.ZIndex = this.BalloonSprite.ZIndex + 1;
			this.Word.SetColor(Colors.White);
			this.Word.TextAlignment = TextAlignment.Center;

			this.TightString.ChangeParentTo(this.BalloonSprite);
			// Hangs the string from the bottom center, overlapping the balloon by 5 pixels and
			// drawn behind it at ZIndex - 1.
			this.TightString.Location = new Point(this.BalloonSprite.Width / 2 - this.TightString.Width / 2, this.BalloonSprite.Height - 5);
			this.TightString.ZIndex = this.BalloonSprite.ZIndex - 1;
			this.LooseString.ChangeParentTo(this.BalloonSprite);
			this.LooseString.Location = new Point(this.BalloonSprite.Width / 2 - this.LooseString.Width / 2, this.BalloonSprite.Height - 5);
			this.LooseString.ZIndex = this.BalloonSprite.ZIndex - 1;
			this.LooseString.Visible = false;

			// The timer starts with an interval of 1, so the first tick comes almost at once after
			// Start, and each wander step then replaces the interval.
			this._wanderTimer = activityTimerFactory.Create(1, (s, e) => HandleWander(), true);
		}

		public void Reset()
		{
			this.Ungray();
			this.Disable();
			// IntroPressed is kept, so after a reset one press again marks the answer.
			this.AnswerPressed = false;
		}

		public AnimationWaitEvent Pop()
		{
			// Hides the balloon and word by opacity while the pop plays, and UnPop restores both
			// and the tight string.
			this.BalloonSprite.Opacity = 0;
			this.Word.Opacity = 0;
			this.LooseString.Visible = false;
			this.BalloonPop.Visible = true;
			return this.BalloonPop.Play();
		}

		public void UnPop()
		{
			this.BalloonSprite.Opacity = 1;
			this.Word.Opacity = 1;
			this.LooseString.Visible = false;
			this.TightString.Visible = true;
			this.BalloonPop.Visible = false;
		}

		public void StartWanderingInPlace()
		{
			this._wanderTimer.Start();
		}

		public void StopWanderingInPlace()
		{
			this.StopWandering();
		}

		public void StartWanderingUpwards(Point endPoint, int speed)
		{
			this.IsWanderingUpwards = true;
			this.TightString.Visible = false;
			this.LooseString.Visible = true;

			// A higher speed gives a shorter flight: speed 2 gives 10000 - 1000 = 9000, speed 8 or
			// more clamps to 6000, and a negative speed clamps to 10000.
			var balloonUpwardTime = MaxBalloonUpwardTime - speed * SpeedIncrement;
			if (balloonUpwardTime < MinBalloonUpwardTime)
			{
				balloonUpwardTime = MinBalloonUpwardTime;
			}
			else if (balloonUpwardTime > MaxBalloonUpwardTime)
			{
				balloonUpwardTime = MaxBalloonUpwardTime;
			}
			
			// MoveTo also moves the home point to the jittered end point, so later wandering
			// orbits the top.
			this.MoveTo(endPoint, balloonUpwardTime, EaseType.Linear);
			
			// The next tick arrives as the flight ends, when HandleWander only clears
			// IsWanderingUpwards, and in-place wandering starts one interval later.
			this._wanderTimer.Interval = balloonUpwardTime;
			this._wanderTimer.Start();
		}

		public void StopWandering()
		{
			this._wanderTimer.Stop();
			this.BalloonSprite.StopMovement();
			// Restores the near-immediate first tick for the next StartWanderingInPlace.
			this._wanderTimer.Interval = 1;
		}

		private void HandleWander()
		{
			if (this.IsWanderingUpwards)
			{
				// stop wandering upwards, and start wandering in place
				this.IsWanderingUpwards = false;
				return;
			}

			this.WanderInPlace();
		}

		private void WanderInPlace()
		{
			var angle = 2 * Math.PI * this.RandomFactory.NextDouble();
			// The radius is twice the random value, so the drift is always an even number of
			// pixels from home.
			var radius = 2 * this.RandomFactory.Next(0, 5);
			var offset = new Point(radius * Math.Cos(angle), radius * Math.Sin(angle));
			// The same duration sets the move and the next interval, so a new drift begins when
			// this one finishes.
			var time = this.RandomFactory.Next(ShortBalloonWanderTime, LongBalloonWanderTime);
			this.BalloonSprite.MoveTo(this._homeLocation + offset, time, EaseType.SineInOut);
			this._wanderTimer.Interval = time;
		}

        public void PointTightStringToward(Point anchorPoint)
        {
            // The string's attachment point in the parent's coordinates is its child offset plus
            // the balloon position.
            var connectionPoint = this.TightString.Location + this.BalloonSprite.Location;
            var delta = connectionPoint - anchorPoint;
			// Atan2(X, Y) measures from the vertical, so an anchor straight below, where delta X
			// is 0 and delta Y is negative, gives π and an angle of 0, leaving the string
			// unrotated.
			var angle = 180 - Math.Atan2(delta.X, delta.Y) * 180 / Math.PI;
			this.TightString.Rotate(angle);
		}

		public void Dispose()
		{
			// The null check makes a second Dispose, or one before Initialize, do nothing.
			if (this._wanderTimer != null)
			{
				this._wanderTimer.Dispose();
				this._wanderTimer = null;
			}
		}
    }
}
