/*
 * Turns a book page with a timed curl animation, driven by a touch drag from the page's right
 * edge, by a call to Flip, or shown as a brief corner-curl hint by CurlCorner. On non-touch
 * screens, a corner click raises ClickedCorner for a listener to act on. The press, move and end
 * handlers are meant to be fed in that order and share _pressOnSide, _startedMoving and _state.
 * Animations run as per-frame actions registered with the activity's state manager and remove
 * themselves when done. At the end of a flip, FlipCompleted reports whether it was a swipe or a
 * press.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Book
{
    public class FlippablePage : Page
    {
        /// <summary>
        /// Length of each half of the curl hint: one curling half and one reverse half, about 500
        /// ms in all.
        /// </summary>
        const int CURL_TIME_IN_MILLIS = 250;
        const int PAGE_CURL_LENGTH = 40;

        readonly IDateTime _dateTime;

        /// <summary>
        /// Milliseconds since _animationStartTime, shared by the curl and flip animations; each
        /// frame method stops advancing once it reaches that animation's duration.
        /// </summary>
        long _elapsedTimeInMillis;
        /// <summary>
        /// Start of the running animation in ticks; the frame methods divide the difference by
        /// 10,000 to get milliseconds.
        /// </summary>
        long _animationStartTime;
        int _flipTimeInMillis = 1000;
        bool _isFlippable;
        bool _forcedToFlip;

        /// <summary>
        /// Moves between Idle, Curling, Curled, Flipping and Flipped; PageFlipFrame only completes
        /// a flip when this is not Idle at the end.
        /// </summary>
        FlippablePageState _state;

        EventHandler<FlipEventArgs> _flipCompleted;
        EventHandler _clickedCorner;
        EventHandler _flipBegan;
        /// <summary>
        /// Set when a press starts in the right seventh of the page on a touch screen; only then do
        /// move events drag the page.
        /// </summary>
        bool _pressOnSide;
        /// <summary>
        /// Set by the first qualifying move; decides whether a release finishes or cancels a drag,
        /// and whether FlipCompleted reports Swipe or Press.
        /// </summary>
        bool _startedMoving;
        Point _pressBeganPoint;

        /// <summary>
        /// Duration of a full flip in milliseconds; it also scales how far a released drag's
        /// animation is backdated.
        /// </summary>
        public int FlipTime
        {
            get { return _flipTimeInMillis; }
            set { _flipTimeInMillis = value; }
        }

        public bool UserCanFlip
        {
            get
            {
                return _isFlippable;
            }

            set
            {
                _isFlippable = value;

                // Turning flipping off cancels any curl hint and sets Idle through UncurlCorner,
                // so a flip animation already running finishes without raising FlipCompleted.
                if (!_isFlippable)
                    UncurlCorner();
            }
        }

        public bool UserCanOnlyFlip
        {
            get
            {
                return _forcedToFlip;
            }

            set
            {
                _forcedToFlip = value;

                // While set, every element is disabled so only flipping responds, and Enable
                // leaves them disabled.
                foreach (var pageElement in Elements)
                    if (_forcedToFlip)
                        pageElement.Disable();
                    else
                        pageElement.Enable();
            }
        }

        public IPageSprite FlippableBackgroundImage { get; private set; }

        public FlippablePage(Activity activity, IDateTime dateTime, int pageNumber, IPageSprite backgroundImage, System.Collections.Generic.List<IReadable> readablePageElements, System.Collections.Generic.List<PageElement> visiblePageElements = null)
			: base(activity, pageNumber, backgroundImage, readablePageElements, visiblePageElements)
        {
            _dateTime = dateTime;
            FlippableBackgroundImage = backgroundImage;
            // Init runs after the background is stored because its IsInFront setter writes through
            // to FlippableBackgroundImage.
            Init();
        }

        public event EventHandler<FlipEventArgs> FlipCompleted
        {
            add { _flipCompleted += value; }
            remove { _flipCompleted -= value; }
        }

        /// <summary>
        /// Raised only on non-touch screens, when a press that began in the top-right corner also
        /// ends there and flipping is allowed.
        /// </summary>
        public event EventHandler ClickedCorner
        {
            add { _clickedCorner += value; }
            remove { _clickedCorner -= value; }
        }

        /// <summary>
        /// Raised when a press lands on the flippable edge, after audio is interrupted, whether or
        /// not UserCanFlip is set.
        /// </summary>
        public event EventHandler FlipBegan
        {
            add { _flipBegan += value; }
            remove { _flipBegan -= value; }
        }

        public void PagePressBeganHandler(Point point)
        {
            _pressBeganPoint = point;

            // The right seventh of the background is the grab area: with width 700, presses at x ≥
            // 600 qualify.
            _pressOnSide = point.X >= FlippableBackgroundImage.Width - FlippableBackgroundImage.Width / 7 && Activity.IsTouchScreen;

            if (_pressOnSide && _flipBegan != null)
            {
                Activity.AudioManager.InterruptAudioSequence();
                _flipBegan(this, EventArgs.Empty);
            }
        }

        public void PagePressMovedHandler(Point point)
        {
            if (UserCanFlip && _pressOnSide)
            {
                if (!_startedMoving) _startedMoving = true;

                // PrepareFlip runs on every move, so elements stay hidden and the elapsed counter
                // stays zero while dragging.
                PrepareFlip();

                // The curl follows the finger: x = 350 on a 700-wide page gives 0.5, where 1 is
                // flat.
                FlippableBackgroundImage.SetCurlAmount(Convert.ToSingle(point.X / FlippableBackgroundImage.Width));
            }
        }

        public void PagePressEndedHandler(Point point)
        {
            if (_startedMoving)
            {
                // Releasing left of three quarters of the width completes the flip; further right,
                // the page springs back flat and its elements reappear.
                if (point.X < FlippableBackgroundImage.Width * 0.75)
                {
                    // Backdates the start so the animation resumes where the finger left off: with
                    // FlipTime 1000, DefaultPageWidth 800 and x = 200, percent is 0.75, the start
                    // moves 750 ms earlier and the first frame draws curl 0.25.
                    var percent = 1 - point.X / DefaultPageWidth;
                    _animationStartTime = _dateTime.Now.Ticks - (Convert.ToInt64(_flipTimeInMillis * percent) * 10000);

                    PrepareFlip();

                    Activity.StateManager.RegisterAction(PageFlipFrame);
                }
                else
                {
                    FlippableBackgroundImage.SetCurlAmount(1);

                    AbortFlip();
                    _startedMoving = false;
                }
            }
            else if (PointIsInCorner(_pressBeganPoint))
            {
                // A press with no drag counts as a corner click only if it both began and ended in
                // the corner.
                CornerPressedHandler(point);
            }
        }

        /// <summary>
        /// Corner clicks act only on non-touch screens; touch screens flip by dragging from the
        /// edge.
        /// </summary>
        public void CornerPressedHandler(Point point)
        {
            if (!Activity.IsTouchScreen)
                FlipPageIfInCorner(point);
        }

        bool PointIsInCorner(Point point)
        {
            // The corner is a 70-pixel zone at the top-right: with Location (0,0) and width 800, x
            // must exceed 730 and y be below 70.
            return (Location.X + Width - 70 < point.X) && (Location.Y + 70 > point.Y);
        }

        void FlipPageIfInCorner(Point point)
        {
            // No corner click is reported while the curl hint is still animating toward its curled
            // pose.
            if (UserCanFlip && _state != FlippablePageState.Curling)
            {
                if (PointIsInCorner(point))
                    _clickedCorner.RaiseEvent(this, new EventArgs());
            }
        }

        void Init()
        {
            // These assignments run the property setters, so every element is enabled here.
            UserCanFlip = true;
            UserCanOnlyFlip = false;
            _state = FlippablePageState.Idle;
            IsInFront = false;
        }

        public void Flip()
        {
            Activity.AudioManager.InterruptAudioSequence();
            PrepareFlip();
            // Starting now means the first frames draw from flat toward turned over the full
            // FlipTime; FlipCompleted's type comes from _startedMoving, which only a cancelled
            // drag clears.
            _animationStartTime = _dateTime.Now.Ticks;
            Activity.StateManager.RegisterAction(PageFlipFrame);
        }

        /// <summary> Prepares page for flip. </summary>
        void PrepareFlip()
        {
            _state = FlippablePageState.Flipping;
            _elapsedTimeInMillis = 0;

            HidePageElements();
        }

        void HidePageElements()
        {
            // Readable elements are unhighlighted before every element is hidden.
            foreach (var pageElement in Elements)
            {
                if (pageElement is ReadableGraphicPageElement)
                {
                    (pageElement as ReadableGraphicPageElement).Unhighlight();
                    (pageElement as ReadableGraphicPageElement).Visible = false;
                }

                if (pageElement is ReadableTextPageElement)
                {
                    (pageElement as ReadableTextPageElement).Unhighlight();
                }


                pageElement.Visible = false;
            }
        }

        void AbortFlip()
        {
            _state = FlippablePageState.Idle;

            foreach (var pageElement in Elements)
                pageElement.Visible = true;
        }

        /// <summary>
        /// On touch screens, plays a short curl hint; on other screens, only plays the optional
        /// turnPage instruction.
        /// </summary>
        public void CurlCorner(IAudio turnPage = null, bool forced = true)
        {
            if (Activity.IsTouchScreen)
            {
                // A repeat call while curling or curled is ignored so the hint does not restart.
                if (!(_state == FlippablePageState.Curled || _state == FlippablePageState.Curling))
                {
                    _state = FlippablePageState.Curling;
                    _elapsedTimeInMillis = 0;
                    _animationStartTime = _dateTime.Now.Ticks;

                    HidePageElements();

                    Activity.StateManager.RegisterAction(PageCurlFrame);
                }
            }
            else
            {
                if (turnPage != null)
                    Activity.AudioManager.PlayInstruction(turnPage, false);
            }
        }

        public void UncurlCorner()
        {
            // Unregisters first so no further curl frame moves the page after it is flattened.
            Activity.StateManager.UnRegisterAction(PageCurlFrame);
            // A curl hint cut short lays the page flat and shows its content again.
            if (_state == FlippablePageState.Curling || _state == FlippablePageState.Curled)
            {
                FlippableBackgroundImage.SetCurlAmount(1);
                AbortFlip();
            }
            // Idle is set in every case, which also stops PageFlipFrame from completing a flip
            // that is still animating.
            _state = FlippablePageState.Idle;
        }

        public override void Enable()
        {
            IsEnabled = true;

            // While UserCanOnlyFlip is set, elements stay disabled and only the background is
            // enabled.
            if (!UserCanOnlyFlip)
            {
                foreach (var pageElement in Elements)
                    pageElement.Enable();
            }

            FlippableBackgroundImage.Enable();
        }

        public bool? IsInFront
        {
            // A null from the background reads as false, so the getter never returns null.
            get { return FlippableBackgroundImage.IsInFront ?? false; }
            set { FlippableBackgroundImage.IsInFront = value; }
        }

        public void PageCurlFrame()
        {
            // Each phase lasts CURL_TIME_IN_MILLIS; the timer is updated after this check, so one
            // more frame runs once the time is reached.
            if (_elapsedTimeInMillis < CURL_TIME_IN_MILLIS)
            {
                _elapsedTimeInMillis = (_dateTime.Now.Ticks - _animationStartTime) / 10000;
                
                var percent = _elapsedTimeInMillis / ((double)CURL_TIME_IN_MILLIS);

                // The Curled phase plays the curl in reverse, so the curl stays between 1 and
                // about 0.9: at 50 ms, Curling gives 0.98 and Curled gives 0.92.
                if (_state == FlippablePageState.Curled)
                {
                    percent = 1 - percent;
                }

                FlippableBackgroundImage.SetCurlAmount(1 - Convert.ToSingle(percent * 0.1f));
            }
            else
            {
                if (_state == FlippablePageState.Curled)
                {
                    // After the reverse phase the hint ends: elements return and the frame action
                    // is removed.
                    AbortFlip();
                    Activity.StateManager.UnRegisterAction(PageCurlFrame);
                }
                else if (_state == FlippablePageState.Curling)
                {
                    // The curling phase hands over to the reverse phase by restarting the clock.
                    _state = FlippablePageState.Curled;
                    _elapsedTimeInMillis = 0;
                    _animationStartTime = _dateTime.Now.Ticks;
                }
            }
        }

        public void PageFlipFrame()
        {
            if (_elapsedTimeInMillis < _flipTimeInMillis)
            {
                // With FlipTime 1000, 400 ms in gives percent 0.4 and curl 0.6, so the curl falls
                // from 1 toward 0 as the page turns.
                _elapsedTimeInMillis = (_dateTime.Now.Ticks - _animationStartTime) / 10000;
                
                var percent = _elapsedTimeInMillis / ((double)_flipTimeInMillis);

                FlippableBackgroundImage.SetCurlAmount(1 - Convert.ToSingle(percent));
            }
            else
            {
                // Unregistered even when the state is Idle, so a cancelled flip also stops its
                // frames here.
                Activity.StateManager.UnRegisterAction(PageFlipFrame);

                if (_state != FlippablePageState.Idle)
                {
                    _state = FlippablePageState.Flipped;
					FlippableBackgroundImage.Visible = false;
					FlippableBackgroundImage.IsInFront = false;

                    if (_flipCompleted != null)
                        _flipCompleted(this, new FlipEventArgs(_startedMoving ? FlipType.Swipe : FlipType.Press));

                    // Reset so the next animation begins its duration check from zero.
                    _elapsedTimeInMillis = 0;
                }
            }
        }

        Point GetPageCornerLocation()
        {
            var percent = _elapsedTimeInMillis / ((double)CURL_TIME_IN_MILLIS);
            var length = percent * PAGE_CURL_LENGTH;

            var x = Width - length;
            var y = length;

            return new Point(x, y);
        }


        public bool IsDisposed
        {
            get; private set;
        }

        public override void Dispose()
        {
            IsDisposed = true;
            // Both frame actions are removed so the state manager stops calling into the disposed
            // page.
            Activity.StateManager.UnRegisterAction(PageFlipFrame);
            Activity.StateManager.UnRegisterAction(PageCurlFrame);
            _flipCompleted = null;
            _clickedCorner = null;
            base.Dispose();
        }
    }
}
