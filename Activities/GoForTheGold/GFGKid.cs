/*
 * Controls a movable character made of four direction animations that share one location, plus
 * separate poof and twirl-out animations. Callers run Initialize, wait on its download events,
 * then call FinishInitialization before other members read the animation set. Each frame, Move
 * steps toward a target at a speed scaled by frame time, tests a foot strip through a
 * caller-supplied walkability check, and shows the animation that matches the direction.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.GoForTheGold
{
    public class GFGKid : IDisposable
    {
        // Fields
        private readonly float _speed;
        private readonly IMediaSet _mediaSet;
        private readonly IAnimationFactory _animationFactory;
        private readonly ITime _time;
        /// <summary>
        /// Keyed "front", "rearView", "runRight" and "runLeft"; it stays empty until Initialize
        /// runs.
        /// </summary>
        private readonly Dictionary<string, IAnimation> _animationSet;
        private readonly int _id;
        private IAnimation _poof;
        private IAnimation _twirlOutAnimation;
        private IAnimation _currentAnimation;
        private Point _location;
        public Point Location
        {
            get { return _location; }
            // Keeps every direction animation, hidden or not, at the same point; poof and twirl
            // are placed separately.
            set
            {
                _location = value;
                foreach (var anim in _animationSet)
                    anim.Value.Location = value;
            }
        }

        // Constructor
        public GFGKid(int id, float speed, IMediaSet mediaSet, IAnimationFactory animationFactory, ITime time)
        {
            _speed = speed;
            _mediaSet = mediaSet;
            _animationFactory = animationFactory;
            _time = time;
            _id = id;
            _animationSet = new Dictionary<string, IAnimation>();
        }

        public void Pause()
        {
            foreach (var anim in _animationSet.Values)
            {
                if (!anim.IsPaused)
                    anim.Pause();
            }
        }

        public void Dispose()
        {
            foreach (var anim in _animationSet.Values)
                anim.Dispose();
        }

        public void Reset(Point location)
        {
            Pause();
            Location = location;
        }

        public void Hide()
        {
            foreach (var anim in _animationSet.Values)
            {
                if (anim.Visible)
                    anim.Visible = false;
            }
        }

        public Rect GetBoundingRectangle()
        {
            // 60% of the current animation's rect around its center, trimming the margin around
            // the figure.
            return _currentAnimation.ScreenRect.ScaleAboutCenter(.6);
        }

        public Rect GetBottomCollisionArea(Point delta)
        {
            var r = _animationSet["front"].ScreenRect;
            // An 8-pixel strip near the front animation's bottom, shifted by delta: Left 100,
            // Bottom 200, Width 60 and delta (0, 5) give (104, 185, 46, 8).
            return new Rect(r.Left + 4 + delta.X, r.Bottom - 20 + delta.Y, r.Width - 14, 8);
        }

        public bool InRange(Point pressPoint)
        {
            return _currentAnimation.ScreenRect.Contains(pressPoint);
        }

        /// <summary>
        /// Moves up to adjustedSpeed along the longer axis and scales the other axis by the same
        /// step count, so the path stays straight. For example, from (0,0) to (100,50) with
        /// adjustedSpeed 10 there are 10 steps and the step is (10, 5). Y and X are tested and
        /// applied separately, so a blocked axis is dropped while the other still moves, sliding
        /// along edges.
        /// </summary>
        private Point CalculateNextLocation(Point currentPoint, Point targetPoint, Func<Rect, bool> canMoveToLocation)
        {
            // Gets amount of pixels covered in this frame
            var adjustedSpeed = _time.DeltaTime * _speed;

            // Find the x- and y- distance to travel
            var deltaX = targetPoint.X - currentPoint.X;
            var deltaY = targetPoint.Y - currentPoint.Y;

            // Find the number of this.this.time steps necessary to achieve desired velocity.
            // Using max() allows us to use the greater of the two (either this.this.time to move y or x)
            var numberOfSteps = Math.Max(Math.Abs(deltaX), Math.Abs(deltaY)) / adjustedSpeed;

            var unitTravelDistance = Math.Abs(deltaX) > Math.Abs(deltaY) ? 
                new Point(GetMaxStepAmount(deltaX, adjustedSpeed), deltaY / numberOfSteps) : // x-slope > y-slope or deltaX = 0
                new Point(deltaX / numberOfSteps, GetMaxStepAmount(deltaY, adjustedSpeed)); // y-slope > x-slope or deltaY = 0

            var newPoint = currentPoint;

            var testBottomCollisionPoint = GetBottomCollisionArea(new Point(0, unitTravelDistance.Y));
            if (canMoveToLocation(testBottomCollisionPoint))
                newPoint.Y += unitTravelDistance.Y;

            testBottomCollisionPoint = GetBottomCollisionArea(new Point(unitTravelDistance.X, 0));
            if (canMoveToLocation(testBottomCollisionPoint))
                newPoint.X += unitTravelDistance.X;

            return newPoint;
        }

        /// <summary>
        /// Clamps travel to plus or minus adjustedSpeed: with 3 pixels left and adjustedSpeed 10 it
        /// returns 3, landing on the target instead of overshooting.
        /// </summary>
        private float GetMaxStepAmount(double travel, float adjustedSpeed)
        {
            if (travel > +adjustedSpeed)
                return +adjustedSpeed;

            if (travel < -adjustedSpeed)
                return -adjustedSpeed;

            return (float)travel;
        }

        /// <summary>
        /// Stops and pauses when the target is the offscreen marker or under 5 pixels away, which
        /// also keeps the step count in CalculateNextLocation above zero. Horizontal motion picks
        /// the run animation before vertical motion is considered, and if both axes were blocked
        /// nothing changes.
        /// </summary>
        public void Move(Point targetPoint, Func<Rect, bool> canMoveToLocation)
        {
            // Quit movement if kid reached target
            if ((targetPoint == SpriteConstants.OffscreenLocation) || (Location.DistanceFrom(targetPoint) < 5))
            {
                Pause();
                return;
            }

            // Update position
            var newLocation = CalculateNextLocation(Location, targetPoint, canMoveToLocation);

            // Update direction and aniamtion
            var newDirection = "";
            if (Location != newLocation)
            {
                // determine which direction kid should run
                if (Location.X < newLocation.X)
                    newDirection = "runRight"; // right
                else if (Location.X > newLocation.X)
                    newDirection = "runLeft"; // left
                else if (Location.Y < newLocation.Y)
                    newDirection = "front"; // down
                else if (Location.Y > newLocation.Y)
                    newDirection = "rearView"; //up

                // Only the chosen animation stays visible; it is resumed because Pause and Reset
                // leave animations paused.
                Hide();
                _currentAnimation = _animationSet[newDirection];
                _currentAnimation.Visible = true;
                if (_currentAnimation.IsPaused)
                    _currentAnimation.Resume();

                Location = newLocation;
            }
        }

        /// <summary>
        /// Direction animations are created only on the first call, while poof and twirl are
        /// recreated on each call. The returned events cover every download.
        /// </summary>
        public WaitEvent[] Initialize()
        {
            // anim set should only be initialized once
            if (_animationSet.Count == 0)
            {
                _animationSet.Add("front", _animationFactory.Create(_mediaSet, "kidFront" + _id));

                _animationSet.Add("rearView", _animationFactory.Create(_mediaSet, "kidRearView" + _id));

                _animationSet.Add("runRight", _animationFactory.Create(_mediaSet, "kidRun" + _id));

                _animationSet.Add("runLeft", _animationFactory.Create(_mediaSet, "kidRun" + _id));
            }

            // An _id below 4 picks the boy poof; any other value picks the girl poof.
            if (_id < 4)
                _poof = _animationFactory.Create(_mediaSet, "boyPoof");
            else
                _poof = _animationFactory.Create(_mediaSet, "girlPoof");

            _twirlOutAnimation = _animationFactory.Create(_mediaSet, "kidTwirlOut" + _id);

            // set current animation to default front animation
            _currentAnimation = _animationSet["front"];

            var waitEvents = new List<WaitEvent>();

            foreach (var animKeyValuePair in _animationSet)
                waitEvents.Add(animKeyValuePair.Value.Download());

            waitEvents.Add(_poof.Download());
            waitEvents.Add(_twirlOutAnimation.Download());

            return waitEvents.ToArray();
        }

        /// <summary>
        /// Needs Initialize's downloads finished. Flips runLeft, which shares runRight's media,
        /// then starts every direction animation looping but hidden, at ZIndex 99, with its
        /// registration point at mid-frame.
        /// </summary>
        public void FinishInitialization()
        {
            // Flip runLeft animation, running left should look flipped
            _animationSet["runLeft"].FlipHorizontally();

            foreach (var anim in _animationSet.Values)
            {
                // From init
                anim.Loop = true;
                anim.Play();
                anim.Visible = false;
                anim.ZIndex = 99;
                anim.RegPoint = new Point(anim.Width / 2, anim.Height / 2);
            }
        }

        public WaitEvent PlayPoof()
        {
            // Offset by (-76, -61) from Location. Stop then Play restarts it from the beginning,
            // and the returned WaitEvent lets the caller wait on it.
            _poof.Location = new Point(Location.X - 76, Location.Y - 61);
            _poof.Visible = true;
            _poof.Stop();
            return _poof.Play();
        }

        public void HidePoof()
        {
            _poof.Visible = false;
        }

        public WaitEvent PlayTwirlOutAnimation(Point location)
        {
            Hide(); //Hides other animations
            _twirlOutAnimation.Location = location;
            _twirlOutAnimation.CenterRegPoint(false, true, false);
            _twirlOutAnimation.Visible = true;
            _twirlOutAnimation.Stop();
            return _twirlOutAnimation.Play();
        }

        public void StopTwirl(Point location)
        {
            // Shows the paused front view at the old Location, hides the twirl, then moves the set
            // to 20 pixels above the given point.
            ShowOnScreen();
            _twirlOutAnimation.Visible = false;
            Location = new Point(location.X, location.Y - 20);
        }

        public void ShowOnScreen()
        {
            // Placed before being shown; the Pause after it leaves the figure standing still and
            // facing front.
            _animationSet["front"].Location = Location;
            Hide();
            _animationSet["front"].Visible = true;
            Pause();
        }

        public WaitEvent MoveTwirlTo(int milliseconds, Point endLocation)
        {
            // Tweens only the twirl animation, with quadratic ease-in; Location is unchanged.
            return _twirlOutAnimation.MoveTo(endLocation, milliseconds, EaseType.QuadraticIn);
        }
    }
}
