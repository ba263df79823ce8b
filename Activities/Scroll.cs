/*
 * Drives a vertical scroll bar that moves a content sprite inside a fixed-height panel. The
 * constructor builds the bar graphic, two arrow buttons and a handle stacked from six pieces, all
 * parented to the bar and parked off screen. Show wires input on its first call, records the view
 * and sizes the handle. Arrow presses, held-arrow timer ticks and wheel input go through
 * SlideScroll, which moves the view and derives the handle position from it. Handle drags go
 * through SetHandleY, which maps the other way. Both paths store the handle Y in a session
 * variable keyed by the menu abbreviation.
 */
using System;
using Imagine.Activities.Sprites;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities
{
    public class Scroll : IDisposable
    {
        private Activity _activity;
        private Sprite _container;
        private Sprite _view;
        /// <summary>
        /// Largest Y the view may take, where its content is shown from the top; taken from the
        /// view's Y in Show.
        /// </summary>
        private int _panelY0;

        private int _arrowMovement;
        private int _panelView;
        private int _scrollX;
        private int _scrollY;
        private int _scrollHeight;
        private int _upArrowY;
        private int _downArrowY;
        private int _scrollHandleMinHeight;
        private int _scrollHandleX;
        private int _scrollHandleMinY;
        private int _scrollHandleMaxY;
        private int _scrollHandleHeight;
        private int _scrollMaxHeight;
        /// <summary>
        /// Content height plus one arrow step, set in Show, so the view can scroll one step past
        /// the content's bottom.
        /// </summary>
        private int _viewHeight;
        private string _menuAbreviation;
        private int _topButtonXOffset;
        private int _bottomButtonXOffset;

        private IGraphic _sScroll;
        private IButtonSprite _sUpArrow;
        private IButtonSprite _sDownArrow;
        private IRectangleSprite _sHandle;
        private IGraphic _sHandleTop;
        private IGraphic _sHandleScalableTop;
        private IGraphic _sHandleMiddle;
        private IGraphic _sHandleMiddleHi;
        private IGraphic _sHandleScalableBottom;
        private IGraphic _sHandleBottom;

        private bool _isOneTimeInitializationDone = false;
        /// <summary>
        /// _arrowDown is the arrow last pressed and _arrowInside the arrow still held, which is
        /// cleared when a press ends; held-arrow repeats happen only while the two match.
        /// </summary>
        private Arrow? _arrowDown = null;
        private Arrow? _arrowInside = null;

        private IActivityTimer _arrowTimer;
        private IFactory _factory;
        public Scroll(Activity activity, Sprite container, int arrowMovement, int panelView, int scrollX, int scrollY, int scrollHeight, int upArrowY, int downArrowY, int scrollHandleX, int scrollHandleMinY, int scrollHandleMaxY, int scrollHandleMinHeight, string menuAbreviation, int topButtonXOffset = 0, int bottomButtonXOffset = 0)
        {
            _activity = activity;
            _container = container;

            _arrowMovement = arrowMovement;
            _panelView = panelView;
            _scrollX = scrollX;
            _scrollY = scrollY;
            _scrollHeight = scrollHeight;
            _upArrowY = upArrowY;
            _downArrowY = downArrowY;
            _scrollHandleX = scrollHandleX;
            _scrollHandleMinY = scrollHandleMinY;
            _scrollHandleMaxY = scrollHandleMaxY;
            _scrollHandleMinHeight = scrollHandleMinHeight;
            // Handle travel range; Update and SlideScroll subtract the handle height from it to
            // get the span its top edge may cover.
            _scrollMaxHeight = _scrollHandleMaxY - _scrollHandleMinY;
            _menuAbreviation = menuAbreviation;
            _topButtonXOffset = topButtonXOffset;
            _bottomButtonXOffset = bottomButtonXOffset;


            _factory = activity.Factory;
            // On the main menu scroll bar, use a shorter graphic
            if (_scrollHeight < 200)
            {
                _sScroll = _factory.GraphicFactory.Create(activity.MediaSet, "ScrollBarShort", _container, false);
            }
            else
            {
                _sScroll = _factory.GraphicFactory.Create(activity.MediaSet, "ScrollBar", _container, false);
            }

            _sUpArrow = _factory.ButtonFactory.Create(activity.MediaSet, "ScrollBarUpArrow", "ScrollBarUpArrowHi", null, _sScroll);
            _sDownArrow = _factory.ButtonFactory.Create(activity.MediaSet, "ScrollBarDownArrow", "ScrollBarDownArrowHi", null, _sScroll);

            _sHandle = _factory.RectangleFactory.Create(_sScroll);
            _sHandleTop = _factory.GraphicFactory.Create(activity.MediaSet, "ScrollButtonTopPiece", _sHandle, false);
            _sHandleScalableTop = _factory.GraphicFactory.Create(activity.MediaSet, "ScrollButtonScalablePiece", _sHandle, false);
            _sHandleMiddle = _factory.GraphicFactory.Create(activity.MediaSet, "ScrollButtonMiddlePiece", _sHandle, false);
            _sHandleMiddleHi = _factory.GraphicFactory.Create(activity.MediaSet, "ScrollButtonMiddlePieceHi", _sHandle, false);
            _sHandleScalableBottom = _factory.GraphicFactory.Create(activity.MediaSet, "ScrollButtonScalablePiece", _sHandle, false);
            _sHandleBottom = _factory.GraphicFactory.Create(activity.MediaSet, "ScrollButtonBottomPiece", _sHandle, false);

            // The bar starts off screen and is moved to its real place by DoOneTimeInitialization
            // on the first Show.
            _sScroll.Location = SpriteConstants.OffscreenLocation;
            _isOneTimeInitializationDone = false;
            _arrowDown = null;
            _arrowInside = null;
        }

        public bool IsVisible
        {
            get { return _sScroll.Visible; }
        }

        /// <summary>
        /// One wait event per sprite, nine in all, so a caller can wait for every graphic's load.
        /// </summary>
        public WaitEvent[] Download()
        {
            return new WaitEvent[]
                       {
                           _sScroll.Download(),
                           _sHandleTop.Download(),
                           _sHandleScalableTop.Download(),
                           _sHandleMiddle.Download(),
                           _sHandleMiddleHi.Download(),
                           _sHandleScalableBottom.Download(),
                           _sHandleBottom.Download(),
                           _sUpArrow.Download(),
                           _sDownArrow.Download(),
                       };
        }

        /// <summary>
        /// Run once from the first Show; running it again would attach every handler a second time,
        /// and each press would then slide twice.
        /// </summary>
        private void DoOneTimeInitialization()
        {
            _sScroll.Height = _scrollHeight;
            _sScroll.Location = new Point(_scrollX, _scrollY);

            _sUpArrow.Location = new Point(_topButtonXOffset, _upArrowY);
            _sUpArrow.Enable();
            _sUpArrow.PressBegan += this.UpArrow_MouseLeftButtonDown;
            _sUpArrow.PressEnded += this.Arrow_MouseLeftButtonUp;

            _sDownArrow.Location = new Point(_bottomButtonXOffset, _downArrowY);
            _sDownArrow.Enable();
            _sDownArrow.PressBegan += this.DownArrow_MouseLeftButtonDown;
            _sDownArrow.PressEnded += this.Arrow_MouseLeftButtonUp;

            _sHandle.Dragging.IsEnabled = true;
            _sHandle.PressMoved += this.MouseMove;
            _sHandle.Enable();

            _isOneTimeInitializationDone = true;
        }

        private void UpArrow_MouseLeftButtonDown(object sender, PressEventArgs pressEventArgs)
        {
            ArrowButtonDown(Arrow.UP);
        }
        private void DownArrow_MouseLeftButtonDown(object sender, PressEventArgs pressEventArgs)
        {
            ArrowButtonDown(Arrow.DOWN);
        }
        // A press ends on release and on leaving the arrow; coming back over it presses it anew.
        private void Arrow_MouseLeftButtonUp(object sender, PressEventArgs pressEventArgs)
        {
            _arrowInside = null;
        }

        /// <summary>
        /// Scrolls one step at once, then starts a repeat timer whose first tick comes after 500
        /// ms; ButtonDownTimerHandler drops the interval to 50 ms. Any earlier timer is disposed
        /// first, so only one repeat loop runs. UP passes +1, which raises the view's Y and brings
        /// earlier content into sight.
        /// </summary>
        private void ArrowButtonDown(Arrow arrow)
        {
            _arrowDown = arrow;
            _arrowInside = arrow;
            SlideScroll(arrow == Arrow.UP ? 1 : -1);
            if (_arrowTimer != null)
            {
                _arrowTimer.Dispose();
            }
            _arrowTimer = _activity.InitializeActivityTimer(500, ButtonDownTimerHandler, true);
            _arrowTimer.Start();
        }
        private void ButtonDownTimerHandler(object sender, ActivityTimerEventArgs e)
        {
            if (_arrowTimer != null)
            {
                _arrowTimer.Interval = 50;
            }
            // After release _arrowInside is null, so ticks keep arriving without scrolling until
            // the next press replaces the timer.
            if (_arrowDown == _arrowInside)
            {
                SlideScroll(_arrowDown == Arrow.UP ? 1 : -1);
            }
        }
        /// <summary>
        /// Moves the view by lines arrow steps and keeps it between panelY0 + panelView -
        /// viewHeight and panelY0; panelY0 100, panelView 300 and viewHeight 800 allow -400 to 100.
        /// </summary>
        private void SlideScroll(double lines)
        {
            if (_view != null)
            {
                double newY = _view.Y + lines * _arrowMovement;
                double minY = _panelY0 + _panelView - _viewHeight;
                if (newY < minY)
                {
                    newY = minY;
                }
                // Checked after the lower bound, so content shorter than the panel stays pinned at
                // panelY0.
                if (newY > _panelY0)
                {
                    newY = _panelY0;
                }

                // Fraction scrolled, 0 at the top and 1 at the bottom. With the numbers above,
                // newY -150 gives -250 / -500 = 0.5. A handle range of 100 to 500 and a handle
                // height of 150 then put the handle at 0.5 * 250 + 100 = 225.
                double pageY = (newY - _panelY0) / (_panelView - _viewHeight);
                int handleY = (int)(pageY * (_scrollHandleMaxY - _scrollHandleMinY - _scrollHandleHeight) + _scrollHandleMinY);

                _view.Y = newY;
                _sHandle.Y = handleY;
                _activity.SessionVariables[_menuAbreviation + "_scrollY"] = _sHandle.Y;
            }
        }

        /// <summary>
        /// The drag has already moved the handle, so its Y is fed back through SetHandleY to move
        /// the view to match.
        /// </summary>
        public void MouseMove(object sender, PressEventArgs pressEventArgs)
        {
            SetHandleY(_sHandle.Y);
        }

        public void MouseScroll(int delta)
        {
            // A wheel delta of 120 scrolls half an arrow step.
            if (_sScroll.Visible && _view != null)
            {
                // Dividing by 120 alone will give very small scrolling for a main
                // menu page with lots of arrows, so we divide by twice that
                // interval instead (240).
                SlideScroll(delta / 240.0);
            }
        }

        /// <summary>
        /// Inverse of the SlideScroll mapping: the handle's fraction of its travel places the view
        /// at the same fraction of its range. Nothing is clamped here, and Show must have set the
        /// view first.
        /// </summary>
        public void SetHandleY(double newHandleY)
        {
            _sHandle.Y = newHandleY;
            double sliderPercentage = (newHandleY - _scrollHandleMinY) / (_scrollHandleMaxY - _scrollHandleMinY - _scrollHandleHeight);
            double newY = sliderPercentage * (_panelView - _viewHeight) + _panelY0;
            _view.Y = newY;

            _activity.SessionVariables[_menuAbreviation + "_scrollY"] = _sHandle.Y;
        }

        /// <summary>
        /// The view's Y at this call becomes the largest Y scrolling allows. The handle is reset to
        /// its minimum Y before Update sizes it.
        /// </summary>
        public void Show(Sprite view, int viewHeight)
        {
            if (!_isOneTimeInitializationDone)
            {
                DoOneTimeInitialization();
            }

            _view = view;
            _panelY0 = (int)_view.Y;
            _viewHeight = viewHeight + _arrowMovement;

            _sScroll.Visible = true;
            _sHandle.Location = new Point(_scrollHandleX, _scrollHandleMinY);
            _sHandle.Width = _sHandleMiddle.Width;

            Update();
        }

        private void Update()
        {
            // The visible fraction of the content times the handle travel, with a floor: panelView
            // 300, travel 400 and viewHeight 800 give 150.
            _scrollHandleHeight = (int)Math.Round(((double)_panelView * _scrollMaxHeight) / _viewHeight);
            if (_scrollHandleHeight < _scrollHandleMinHeight)
            {
                _scrollHandleHeight = _scrollHandleMinHeight;
            }

            // Height above the minimum is split between the two scalable pieces; minimum 40 and
            // height 150 give 55 each. The pieces are stacked, each starting where the previous
            // ends.
            int increments = (int)Math.Round((_scrollHandleHeight - _scrollHandleMinHeight) / 2.0);
            _sHandleTop.Location = new Point(0, 0);
            _sHandleScalableTop.Location = new Point(0, _sHandleTop.Location.Y + (int)_sHandleTop.Height);
            _sHandleScalableTop.Height = increments;
            _sHandleMiddle.Location = new Point(0, _sHandleScalableTop.Location.Y + increments);
            _sHandleMiddle.Visible = true;
            _sHandleMiddleHi.Location = _sHandleMiddle.Location;
            _sHandleMiddleHi.Visible = false;
            _sHandleScalableBottom.Location = new Point(0, _sHandleMiddle.Location.Y + (int)_sHandleMiddle.Height);
            _sHandleScalableBottom.Height = increments;
            _sHandleBottom.Location = new Point(0, _sHandleScalableBottom.Location.Y + increments);
            // Taken from the stacked pieces, so it follows their real heights and can differ from
            // _scrollHandleHeight.
            _sHandle.Height = _sHandleBottom.Y + (int)_sHandleBottom.Height;
            // A zero-width area at the handle's X keeps the drag vertical, and the handle top can
            // move from the minimum Y through the travel minus the handle height.
            _sHandle.Dragging.Rect = new Rect(_scrollHandleX, _scrollHandleMinY, 0, _scrollMaxHeight - _scrollHandleHeight);

            SlideScroll(0);
        }

        /// <summary>
        /// Only hides the bar; handlers, the timer and the stored view stay as they are.
        /// </summary>
        public void Hide()
        {
            _sScroll.Visible = false;
        }

        /// <summary>
        /// Relies on the view height set by Show, which Update divides by.
        /// </summary>
        public void SetPanelView(int panelView)
        {
            _panelView = panelView;
            Update();
        }
        #region Implementation of IDisposable

        private bool _disposed;
        /// <summary>
        /// Disposes the timer and the bar sprite that parents the others, then drops references;
        /// the finalizer path only marks the object disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_arrowTimer != null)
                    {
                        _arrowTimer.Dispose();
                        _arrowTimer = null;
                    }
                    _container = null;
                    _view = null;
                    _sScroll.Dispose();
                    _sScroll = null;
                    _sUpArrow = null;
                    _sDownArrow = null;
                    _sHandle = null;
                    _sHandleTop = null;
                    _sHandleScalableTop = null;
                    _sHandleMiddle = null;
                    _sHandleMiddleHi = null;
                    _sHandleScalableBottom = null;
                    _sHandleBottom = null;
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Scroll()
        {
            Dispose(false);
        }
        #endregion



    }
}
