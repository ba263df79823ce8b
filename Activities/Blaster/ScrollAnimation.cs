/*
 * Time-based looping scroll animations driven by Activity.StateManager. StartAnimation records the
 * start time and registers UpdatePosition as an action. UpdatePosition then positions graphics
 * from the wall-clock time elapsed since StartTimeInMillis. StopAnimation unregisters that action,
 * raises AnimationCompleted and disposes. ScrollingBackground scrolls two instances of the same
 * image downward, one stacked directly above the other. It rewinds each period, so it repeats
 * until stopped.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Blaster
{
    public abstract class ScrollAnimation
    {
        /// <summary>
        /// Subclasses must set this before StartAnimation or StopAnimation, since both reach
        /// StateManager through it.
        /// </summary>
        protected Activity Activity;
        protected long StartTimeInMillis;
        protected Point StartPosition;
        protected Point EndPosition;

        public int TotalAnimationTimeInMillis { get; protected set; }

        public int ElapsedTime
        {
            // Measured from DateTime.Now, so a change to the system clock shifts the elapsed time.
            get { return (int)(CurrentTimeInMillis() - StartTimeInMillis); }
        }

        public int RemainingTime
        {
            // Becomes negative once a period has run past TotalAnimationTimeInMillis and the next
            // update has not yet rewound it.
            get { return (TotalAnimationTimeInMillis - ElapsedTime); }
        }

        private EventHandler _animationCompleted;
        public event EventHandler AnimationCompleted
        {
            add { _animationCompleted += value; }
            remove { _animationCompleted -= value; }
        }

        private EventHandler _animationUpdate;
        public event EventHandler AnimationUpdate
        {
            add { _animationUpdate += value; }
            remove { _animationUpdate -= value; }
        }

        /// <summary>
        /// Unregistering comes first so UpdatePosition is not called after completion. The event
        /// fires before Dispose because the base Dispose clears the handlers. ScrollingBackground's
        /// override disposes its graphics instead and leaves the handlers set.
        /// </summary>
        public virtual void StopAnimation()
        {
            Activity.StateManager.UnRegisterAction(UpdatePosition);
            FireAnimationCompleted();
            Dispose();
        }

        public static long CurrentTimeInMillis()
        {
            // One millisecond is TimeSpan.TicksPerMillisecond (10,000) ticks, so this converts
            // DateTime.Now ticks to whole milliseconds.
            return (long) ((DateTime.Now.Ticks/(double) TimeSpan.TicksPerMillisecond));
        }

        public abstract void StartAnimation(int animationTimeInMillis);
        protected abstract void UpdatePosition();

        public virtual void Dispose()
        {
            _animationCompleted = null;
            _animationUpdate = null;
        }

        protected void FireAnimationCompleted()
        {
            _animationCompleted.RaiseEvent(this, EventArgs.Empty);
        }

        protected void FireAnimationUpdate()
        {
            _animationUpdate.RaiseEvent(this, EventArgs.Empty);
        }
    }

    public class ScrollingBackground : ScrollAnimation
    {
        private readonly IGraphic _scrollingBackground;
        private readonly IGraphic _scrollingBackgroundCopy;
        private readonly IGraphic _staticBackground;

        /// <summary>
        /// The getter reports only the main scrolling graphic, while the setter applies to all
        /// graphics, including the optional static one.
        /// </summary>
        public bool Visible
        {
            get { return _scrollingBackground.Visible; }
            set
            {
                _scrollingBackground.Visible = _scrollingBackgroundCopy.Visible = value;
                if (_staticBackground != null)
                    _staticBackground.Visible = value;
            }
        }

        /// <summary>
        /// Both scrolling graphics load the same image at the origin. A static background is
        /// created only when a non-empty name is given.
        /// </summary>
        public ScrollingBackground(Activity activity, string scrollingBackground, string staticBackground = null)
        {
            Activity = activity;
            if (!String.IsNullOrEmpty(staticBackground))
            {
                _staticBackground = activity.InitializeGraphic(staticBackground, null, false, true);
                _staticBackground.Location = new Point(0, 0);
            }
            _scrollingBackground = activity.InitializeGraphic(scrollingBackground, null, false, true);
            _scrollingBackground.Location = new Point(0, 0);
            _scrollingBackgroundCopy = activity.InitializeGraphic(scrollingBackground, null, false, true);
            _scrollingBackgroundCopy.Location = new Point(0, 0);
        }

        /// <summary>
        /// Leaves the static background untouched, and Disable does the same.
        /// </summary>
        public void Enable()
        {
            _scrollingBackground.Enable();
            _scrollingBackgroundCopy.Enable();
        }

        public void Disable()
        {
            _scrollingBackground.Disable();
            _scrollingBackgroundCopy.Disable();
        }

        public override void Dispose()
        {
            _scrollingBackground.Dispose();
            _scrollingBackgroundCopy.Dispose();
            if (_staticBackground != null)
                _staticBackground.Dispose();
        }

        public void SetStaticBackgroundColor(Color color)
        {
            if (_staticBackground != null)
                _staticBackground.SetColor(color);
        }

        // Moves from top to bottom.
        public override void StartAnimation(int animationTimeInMillis)
        {
            // Places the copy one full image height above the main graphic before registering the
            // update.
            TotalAnimationTimeInMillis = animationTimeInMillis;
            StartTimeInMillis = CurrentTimeInMillis();
            _scrollingBackgroundCopy.Location = new Point(0, -_scrollingBackgroundCopy.Height);
            Activity.StateManager.RegisterAction(UpdatePosition);
        }

        protected override void UpdatePosition()
        {
            if (ElapsedTime < TotalAnimationTimeInMillis)
            {
                // Example: a total of 10000 ms, 2500 ms elapsed and a height of 600 give 0.25. The
                // main graphic is at Y 150 and the copy at 150 - 600 + 1 = -449, overlapping it by
                // one pixel.
                var interpolation = ((ElapsedTime) / (double)TotalAnimationTimeInMillis);
                _scrollingBackground.Location = new Point(0, interpolation * _scrollingBackground.Height);
                _scrollingBackgroundCopy.Location = new Point(0, _scrollingBackground.Location.Y - _scrollingBackgroundCopy.Height+1);
            }
            else
            {
                // A full period leaves the main graphic one height down, where it looks the same
                // as at 0, so rewinding the clock and position keeps the scroll seamless.
                StartTimeInMillis = CurrentTimeInMillis();
                _scrollingBackground.Location = new Point(0, 0);
            }
        }
    }
}
