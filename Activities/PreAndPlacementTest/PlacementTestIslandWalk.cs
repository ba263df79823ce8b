/*
 * Plays an animated walk on the island map from the previous location marker to the current one,
 * with no answer to check. Initialize requests the map, the footprint images and sounds, both
 * markers and the previous location's video. SetUp places them, works out the walk geometry and
 * wires the events. Control then runs as a chain: Play starts the video, and its end fades in the
 * departure marker. That fade starts the walk timer, and each tick moves one footprint along the
 * line. When the points run out, the arrival marker fades in, and the end of that fade raises
 * Answered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Activities.PreAndPlacementTest
{
	internal class PlacementTestIslandWalk : TestQuestionPlayer
	{
		private IGraphic _rightFoot;
		private IGraphic _leftFoot;

		private enum Foot { Right, Left };

		private IAudio _leftFootSound;
		private IAudio _rightFootSound;

		private IGraphic _fromGraphic;
		private IGraphic _toGraphic;

		private IVideo _locationVideo;

		private double _cosTheta;
		private double _sinTheta;
		private double _rotation;
		private int _totalSteps;
		private Point _startPoint;
		private double _hypChunk;
		private int _stepNumber;

		private IActivityTimer _walkTimer;
		private Foot _currentFoot;

		private IEnumerator<Point> _footLocations;
		private IGraphic _islandMap;

		public PlacementTestIslandWalk(QuestionPlayerDependencies dependencies)
			: base(dependencies)
		{
            // Turned off here, as in PretestIntroduction and PretestConclusion; the walk takes no
            // input from the check button, which SetUp hides.
            this.ShouldRecordResults = false;
		}

		public override WaitEvent[] Initialize()
		{
			var dlEvents = base.Initialize();

			this._islandMap = this.Factory.GraphicFactory.Create(this.MediaSet, "island_map");

			// feet
			this._leftFoot = this.Factory.GraphicFactory.Create(this.MediaSet, "left_foot_print");
			this._leftFootSound = this.Factory.AudioFactory.Create(this.MediaSet, "footstep_left", AudioType.Dialogue, AudioRequirement.Optional);

			this._rightFoot = this.Factory.GraphicFactory.Create(this.MediaSet, "right_foot_print");
			this._rightFootSound = this.Factory.AudioFactory.Create(this.MediaSet, "footstep_right", AudioType.Dialogue, AudioRequirement.Optional);

			this._fromGraphic = this.Factory.GraphicFactory.Create(this.MediaSet, this.LocationManager.PreviousLocationMapMarkerName);
			this._toGraphic = this.Factory.GraphicFactory.Create(this.MediaSet, this.LocationManager.CurrentLocationMapMarkerName);

			this._locationVideo = this.Factory.VideoFactory.Create(this.AudioManager, this.MediaSet, this.LocationManager.PreviousLocationVideoName);

			// The five sprites go into QuestionDisposables and the video into Videos; the two
			// footstep sounds join neither list and appear only in the download events.
			this.QuestionDisposables.AddRange(new ISprite[] { this._leftFoot, this._rightFoot, this._fromGraphic, this._toGraphic, this._islandMap });

			this.Videos.Add(this._locationVideo);

			// Appends one download per asset to the base class's wait events, so all eight assets
			// are awaited together with whatever the base requested.
			return dlEvents.Concat(new[] {
				new DownloadWaitEvent(this._leftFoot),
				new DownloadWaitEvent(this._leftFootSound),
				new DownloadWaitEvent(this._rightFoot),
				new DownloadWaitEvent(this._rightFootSound),
				new DownloadWaitEvent(this._fromGraphic),
				new DownloadWaitEvent(this._toGraphic),
				new DownloadWaitEvent(this._locationVideo),
				new DownloadWaitEvent(this._islandMap)
				}).ToArray();
		}

		public override void SetUp()
		{
            base.SetUp();

            this.CheckButton.Visible = false;

			this._islandMap.Location = new Point();
			this._islandMap.ZIndex = 2;

			this._locationVideo.Location = new Point();
			// The video sits at ZIndex 3, above the map and markers at 2, so it covers the map
			// until OnLocationVideoOnFinished hides it.
			this._locationVideo.ZIndex = 3;

			this._fromGraphic.Location = this.LocationManager.PreviousLocationMapMarkerPoint;
			this._fromGraphic.ZIndex = 2;
			// Both markers start transparent: the departure marker fades in after the video, and
			// the arrival marker after the last footprint.
			this._fromGraphic.Opacity = 0;

			this._toGraphic.Location = this.LocationManager.CurrentLocationMapMarkerPoint;
			this._toGraphic.ZIndex = 2;
			this._toGraphic.Opacity = 0;

            this.Options = new List<ISprite>();

			// Must run before the feet are rotated and the footprint enumerator is made, since it
			// sets _rotation, _stepNumber, _totalSteps, _startPoint and the direction terms they
			// read.
			ItsMathmagical();

			// Starting on Left makes the first timer tick place the right foot, and the feet
			// alternate from there.
			this._currentFoot = Foot.Left;


			// LEFT FOOT
			this._leftFoot.ZIndex = 2;
			this._leftFoot.Rotate(_rotation, true, Axis.Z); // we need to rotate the foot image by some amount

            this._leftFoot.Width = 15;
            this._leftFoot.Height = 22;


			//RIGHT FOOT
			this._rightFoot.ZIndex = 2;
			this._rightFoot.Rotate(_rotation, true, Axis.Z);

            this._rightFoot.Width = 15;
            this._rightFoot.Height = 22;

			// NextFootPrint is a lazy iterator, so no point is computed until the first MoveNext
			// in WalkTimerElapsed.
			this._footLocations = NextFootPrint().GetEnumerator();

			// Created here but left stopped until the departure marker finishes its fade-in.
			this._walkTimer = this.Factory.ActivityTimerFactory.Create(500, WalkTimerElapsed);

			this._locationVideo.Finished += this.OnLocationVideoOnFinished;

			this._toGraphic.FadeCompleted += this.OnToGraphicOnFadeCompleted;

			this._fromGraphic.FadeCompleted += this.OnFromGraphicOnFadeCompleted;
		}

		private void OnFromGraphicOnFadeCompleted(object s, EventArgs e)
		{
			this._walkTimer.Start();
		}

		private void OnToGraphicOnFadeCompleted(object s, EventArgs e)
		{
			this.FireAnswered(this, new EventArgs());
		}

		private void OnLocationVideoOnFinished(object s, EventArgs e)
		{
			this._fromGraphic.FadeIn(1000);
			this._locationVideo.Visible = false;
		}

		/// <summary>
		/// Each tick consumes one point from _footLocations. The foot placed last fades out over
		/// 250 while the other foot jumps to the new point at full opacity and its step sound
		/// plays, so the print hops along the line. Once the iterator is exhausted, the timer is
		/// disposed and nulled and the arrival marker fades in.
		/// </summary>
		private void WalkTimerElapsed(object sender, ActivityTimerEventArgs args)
		{
			if (this._footLocations.MoveNext())
			{
				// Alternate feet
				if (this._currentFoot == Foot.Left)
				{
					// fade out the current foot
					this._leftFoot.FadeOut(250);

					// set the opacity and location of the new foot
					this._rightFoot.Location = this._footLocations.Current;
					this._rightFoot.Opacity = 1;

					// up the current foot
					this._currentFoot = Foot.Right;

                    this.AudioManager.Play(this._rightFootSound, false);
				}
				else
				{
					this._rightFoot.FadeOut(250);

					this._leftFoot.Location = this._footLocations.Current;
					this._leftFoot.Opacity = 1;

					this._currentFoot = Foot.Left;

                    this.AudioManager.Play(this._leftFootSound, false);
				}
			}
			else
			{
				this._walkTimer.Dispose();
				this._walkTimer = null;
				this._toGraphic.FadeIn(1000);
			}
		}

		public override void Play()
		{
            base.Play();

            this._locationVideo.Play();
		}

		public override void Dispose()
		{
            // _walkTimer is null once the walk has finished, because WalkTimerElapsed disposes and
            // clears it.
            if(this._walkTimer != null)
                this._walkTimer.Dispose();

			this._locationVideo.Finished -= this.OnLocationVideoOnFinished;

			this._toGraphic.FadeCompleted -= this.OnToGraphicOnFadeCompleted;

			this._fromGraphic.FadeCompleted -= this.OnFromGraphicOnFadeCompleted;

            base.Dispose();
		}

        #region LocationDifferenceAndMovement
		/// <summary>
		/// Works out the walk geometry from the two marker points. Math.Atan only returns angles
		/// between -90 and 90 degrees, so cos and sin are multiplied by the sign of dX to turn the
		/// walk leftward when the destination lies to the left. Example: previous (100,100) and
		/// current (40,100) give dX -60, dY 0, signDx -1 and theta 0. That yields _cosTheta -1,
		/// _sinTheta 0 and _rotation 0 - 90 = -90 degrees, while the same move rightward gives +90.
		/// </summary>
		private void ItsMathmagical()
		{
			// step size
			var xSize = 30;

			// initialize step number to 0
			this._stepNumber = 0;

			// Calculate differences in X and Y
			var dX = this.LocationManager.CurrentLocationMapMarkerPoint.X - this.LocationManager.PreviousLocationMapMarkerPoint.X;
			var dY = this.LocationManager.CurrentLocationMapMarkerPoint.Y - this.LocationManager.PreviousLocationMapMarkerPoint.Y;

			// Determine the angle we are moving in
			var absDx = Math.Abs(dX);
			// Always 1 or -1; a vertical move with dX 0 counts as positive, which keeps the
			// division from dividing by zero.
			var signDx = dX == 0 ? 1 : absDx / dX;

			// When dX is zero (markers stacked vertically) the angle is straight up or down.
			var tanTheta = dX == 0 ? 0 : dY / dX;
			var theta = dX == 0 ? Math.Sign(dY) * Math.PI / 2 : Math.Atan(tanTheta);

			// Calculate the hypotenuse
			var hyp = Math.Sqrt(Math.Pow(dX, 2) + Math.Pow(dY, 2));

			// Determine the cosin theta and sin theta
			this._cosTheta = signDx * Math.Cos(theta);
			this._sinTheta = signDx * Math.Sin(theta);

			// Rotation IN DEGREES
			this._rotation = theta * (180 / Math.PI) + 90 * signDx;

			// Determine total number of steps
			this._totalSteps = (int)(hyp) / xSize;

			// Determine the size of the hypotenuse "chunk" that we are sectioning off for our footprints to depart
			this._startPoint = this.LocationManager.PreviousLocationMapMarkerPoint.Add(new Point(61.5, 61.5));

			// Spreads the full length over the steps: 100 / 3 gives chunks of about 33.3.
			this._hypChunk = hyp / this._totalSteps;
		}

		/// <summary>
		/// Yields _totalSteps points in the walk direction from _startPoint. _stepNumber is
		/// incremented before use and the offset uses _stepNumber + 1, so point k lies k + 1 chunks
		/// out. With 3 chunks of 33.3, the points are 66.7, 100 and 133.3 units from the start. It
		/// reads _stepNumber, which ItsMathmagical resets to 0 before the enumerator is made.
		/// </summary>
		private IEnumerable<Point> NextFootPrint()
		{
			while (this._stepNumber < this._totalSteps)
			{
				// increment
				this._stepNumber++;

				// new location =  default map marker location + 
				// step # * component of (hypotenuse / total steps) * direction of component (if positive, + ; if negative -)
				yield return this._startPoint.Add(new Point(this._hypChunk * (this._stepNumber+1) * this._cosTheta, this._hypChunk * (this._stepNumber +1) * this._sinTheta));
			}
		}
		#endregion
	}
}
