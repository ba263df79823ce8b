/*
 * Animates a page turn by curling one page's background over a one-second flip. TurnPage checks
 * the direction and raises PageTurning. It completes any unfinished turn, sets z-order, child
 * visibility and front flags for the two pages, then starts the flip. While the state is Flipping,
 * each Update sets the curl from the elapsed clock time. After the flip time passes, FinishTurn
 * snaps the curl to 1, hides the old page and raises PageTurned. A backward turn uncurls the
 * current page from 1 toward 0, and a forward turn curls the next page from 0 toward 1.
 */
using System;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using QuaviTix.Extensions;
using Imagine.Activities;
using Imagine.Interface.Factory;

namespace Assets.Source.Framework.Components.Implementation {
    public class PageTurnActionFlip : ComponentBase, IPageTurnAction {

        public enum PageState {
            Flipped,
            Flipping,
            Curled,
            Curling,
            Idle
        };

        private const int CURL_TIME_IN_MILLIS = 250;
        private const int PAGE_CURL_LENGTH = 40;

        private readonly IDateTime _dateTime;
        private IPage _nextPage;
        private IPage _currentPage;
        private PageTurnDirection _turnDirection;
        private GameObjectBase _gameObject;
        /// <summary>
        /// False from the start of a turn until FinishTurn. A new TurnPage during that window first
        /// completes the old turn.
        /// </summary>
        private bool _finishedTurning = true;
        private IAudioManager _audioManager;

        private PageState _state = PageState.Idle;

        /// <summary>
        /// Length of the flip. Curl is elapsed milliseconds divided by this value.
        /// </summary>
        private int _flipTimeInMillis = 1000;
        private long _elapsedTimeInMillis;
        private long _animationStartTime;

        private EventHandler<PageTurnedEventArgs> _turning;
        public event EventHandler<PageTurnedEventArgs> PageTurning {
            add { _turning += value; }
            remove { _turning -= value; }
        }

        private EventHandler<PageTurnedEventArgs> _turned;
        public event EventHandler<PageTurnedEventArgs> PageTurned {
            add { _turned += value; }
            remove { _turned -= value; }
        }

        public PageTurnActionFlip(GameObjectBase gameObject, IDateTime dateTime, IAudioManager audioManager)
            : base(gameObject) {
            _gameObject = gameObject;
            _dateTime = dateTime;

            _state = PageState.Idle;
            _audioManager = audioManager;
        }

        public void TurnPage(PageTurnDirection turnDirection, IPage currentPage, IPage nextPage, bool interruptPageAudio) {

            if (turnDirection != PageTurnDirection.Backward && turnDirection != PageTurnDirection.Forward) {
                throw new ArgumentException(String.Format("This turn direction is not supported. [{0}]", turnDirection));
            }

            if (_turning != null) {
                // PageTurning for the new pair of pages is raised before any unfinished turn is
                // completed, so listeners can get it ahead of PageTurned for the old pair.
                _turning.RaiseEvent(this, new PageTurnedEventArgs(currentPage.PageNumber, nextPage.PageNumber));
            }

            if (!_finishedTurning) {
                FinishTurn();
            }

            _finishedTurning = false;

            _turnDirection = turnDirection;
            _currentPage = currentPage;
            _nextPage = nextPage;
            _nextPage.Visible = true;

            if (_turnDirection == PageTurnDirection.Backward) {
                // Backward: the next page goes one z-step below the current page and shows its
                // children. The current page hides its children and stays in front while it
                // uncurls.
                _nextPage.ZIndex = (_currentPage.ZIndex - 1);
                _currentPage.HideChildren();
                _nextPage.ShowChildren();
                _currentPage.BackgroundImage.IsInFront = true;
                _nextPage.BackgroundImage.IsInFront = false;
            } else {
                // Forward: the current page drops one z-step below the next page. The next page's
                // children stay hidden until FinishTurn shows them.
                _currentPage.ZIndex = (_nextPage.ZIndex - 1);
                _currentPage.ShowChildren();
                _nextPage.HideChildren();
                _currentPage.BackgroundImage.IsInFront = false;
                _nextPage.BackgroundImage.IsInFront = true;
            }

            Flip(interruptPageAudio);
        }

        protected override void Update() {
            if (_state == PageState.Flipping) {
                PageFlipFrame();
            }
        }

        private void Flip(bool interruptPageAudio) {
            if (interruptPageAudio) {
                _audioManager.InterruptAudioSequence();
            }
            _state = PageState.Flipping;
            _elapsedTimeInMillis = 0;
            // The start time is taken from the injected clock, so progress follows elapsed time,
            // not the number of frames.
            _animationStartTime = _dateTime.Now.Ticks;
            PageFlipFrame();
        }

        private void FinishTurn() {
            // Sets the final curl, hides the outgoing page and makes the incoming background the
            // front one. It then returns to Idle and raises PageTurned.
            if (_state != PageState.Flipped) {
                _state = PageState.Flipped;
                if (_turnDirection == PageTurnDirection.Backward) {
                    _currentPage.BackgroundImage.SetCurlAmount(1.0f);
                } else {
                    _nextPage.BackgroundImage.SetCurlAmount(1.0f);
                    _nextPage.ShowChildren();
                }
                _currentPage.Visible = false;
                _currentPage.BackgroundImage.IsInFront = null;
                _nextPage.BackgroundImage.IsInFront = true;

                _finishedTurning = true;
                _elapsedTimeInMillis = 0;

                _state = PageState.Idle;
                if (_turned != null) {
                    _turned.RaiseEvent(this, new PageTurnedEventArgs(_currentPage.PageNumber, _nextPage.PageNumber));
                }
            }
        }

        private void PageFlipFrame() {
            if (_elapsedTimeInMillis < _flipTimeInMillis) {
                // Ticks are converted to milliseconds; there are 10,000 ticks per millisecond.
                // Example: 500 ms into a forward flip gives a curl of 0.5 on the next page. The
                // value is computed after the check, so the frame that passes 1000 ms may set a
                // curl slightly above 1 before FinishTurn runs on the next Update.
                _elapsedTimeInMillis = (_dateTime.Now.Ticks - _animationStartTime) / TimeSpan.TicksPerMillisecond;
                double curlValue = (double)_elapsedTimeInMillis / _flipTimeInMillis;
                if (_turnDirection == PageTurnDirection.Backward) {
                    _currentPage.BackgroundImage.SetCurlAmount(1.0f - Convert.ToSingle(curlValue));
                } else {
                    _nextPage.BackgroundImage.SetCurlAmount(Convert.ToSingle(curlValue));
                }
            } else {
                FinishTurn();
            }
        }
    }
}
