/*
 * Implements a fixed-height vertical scroll view whose content pane slides up and down under a
 * transparent anchor sprite. Items added to the pane are stacked top to bottom, and each addition
 * recomputes how far the pane can scroll. Scrolling works by setting the pane's Y to a value
 * between minus the maximum scroll and zero. Up and down buttons, the scroll wheel, dragging the
 * slider and touch dragging all change that Y and then move the slider to match. Opaque masks
 * above and below the view cover the content that has scrolled out of range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Components;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using QuaviTix;
using QuaviTix.Extensions;
using Uniject;

namespace Imagine.Framework.Components.Implementation
{
    public class VerticalScrollPane: IVerticalScrollPane
    {
        protected const int DEFAULT_SCROLL_INC = 5;
        protected const int DEFAULT_BUTTON_WIDTH = 25;
        
        /// <summary>
        /// The wheel delta is multiplied by this, so a positive delta gives a negative amount; only
        /// the magnitude becomes the scroll step.
        /// </summary>
        private const double ScrollbarScrollWheelDeltaPerTick = -500;

        /// <summary>
        /// Y range for the slider's top edge, inside the anchor. The slider travels between the
        /// bottom of the up button and the point where its bottom meets the down button.
        /// </summary>
        protected double MIN_BTN_LOC;
        protected double MAX_BTN_LOC;
		
		/// <summary>
		/// Visible height, fixed at construction. The pane itself can grow taller than this.
		/// </summary>
		private readonly double _height;

        private int _scrollInc;
        private bool _touchScrollingEnabled;
        protected bool _isTouchScreen;
     
        /// <summary>
        /// Transparent 800x600 rectangle that parents every other sprite, so moving, hiding or
        /// layering the component acts on it alone.
        /// </summary>
        private readonly IRectangleSprite _anchor;
        /// <summary>
        /// Holds the content. Its Y is zero at the top of the content and reaches minus
        /// _maxScrollLoc at the bottom.
        /// </summary>
        protected readonly IRectangleSprite _pane;
        protected ISprite _upBtn;
        protected ISprite _dwnBtn;
        protected readonly ISprite _sliderBtn;
        protected readonly ISprite _scrollBar;

        /// <summary>
        /// Added items in insertion order. The last one sets where the next item starts and how
        /// tall the content is.
        /// </summary>
        private readonly List<IVisibleComponent> _sprites;
        private readonly ISprite _topMask;
        private readonly ISprite _bottomMask;

        private readonly bool _scaleSlider;
        /// <summary>
        /// Original visible height, taken before any item grows the pane. Slider scaling and button
        /// placement use it instead of _pane.Height.
        /// </summary>
        private double _paneHeight;
		
        /// <summary>
        /// Items placed with AddCenteredItem. They shift left when the scrollbar appears, so they
        /// stay centred in the narrower area.
        /// </summary>
        private List<IVisibleComponent> _centeredSprites;

        private readonly IInputController _input;
        /// <summary>
        /// Content bottom minus visible height. Zero or below means everything fits and no
        /// scrolling is needed.
        /// </summary>
        private double _maxScrollLoc;

        /// <summary>
        /// _scrolling is true while a slider or touch drag is active and blocks a second InputMoved
        /// subscription. _touchScrolling reverses the drag direction.
        /// </summary>
        private bool _scrolling, _touchScrolling;
        /// <summary>
        /// Pointer Y and slider Y captured when a drag starts. Each move is measured from these
        /// values, not from the previous move.
        /// </summary>
        private double _startDragLoc, _startBtnLoc;

        private Color _scrollBarColor;
        private Color _sliderColor;
        private Color _sliderPressedColor;

        /// <summary>
        /// Validates the input controller and the size, then builds or adopts the button, bar and
        /// slider sprites, reparents them under the anchor and wires their events. Any sprite
        /// passed as null is replaced by a plain rectangle.
        /// </summary>
        public VerticalScrollPane(IInputController input, IRectangleFactory rectangleFactory, double w, double h, ISprite up =null, ISprite down = null, ISprite slider=null, ISprite scrollBar=null, bool scaleSlider = false)
        {
            if (input == null) { throw new ArgumentNullException("input"); }
			
            if (w <= 0) { throw new ArgumentException("width must be greater than zero", "w"); }
            if (h <= 0) { throw new ArgumentException("height must be greater than zero", "h"); }
            if (up != null && up.Width <= 0 && up.Width >= w) { throw new ArgumentException("up arrow width must be greater than zero and less than pane width.", "up"); }
            if (up != null && up.Height <= 0 && up.Height >= h) { throw new ArgumentException("up arrow height must be greater than zero and less than pane height.", "up"); }
            if (down != null && down.Width <= 0 && down.Width >= w) { throw new ArgumentException("down arrow width must be greater than zero and less than pane width.", "down"); }
            if (down != null && down.Height <= 0 && down.Height >= h) { throw new ArgumentException("down arrow height must be greater than zero and less than pane height.", "down"); }
            if (slider != null && slider.Width <= 0 && slider.Width >= w) { throw new ArgumentException("slider width must be greater than zero and less than pane width.", "slider"); }
            if (slider != null && slider.Height <= 0 && slider.Height >= h) { throw new ArgumentException("slider height must be greater than zero and less than pane height.", "slider"); }

            _scaleSlider = scaleSlider;
            // Goes through the property setter, which rejects values of zero or less.
            ScrollIncrement = DEFAULT_SCROLL_INC;
            _input = input;
            _sprites = new List<IVisibleComponent>();
            _centeredSprites = new List<IVisibleComponent>();


            _anchor = rectangleFactory.Create(new Rect(0, 0, 800, 600));
            _anchor.SetColor(new Color(255, 255, 255, 0));
            _anchor.Visible = true;

            _pane = rectangleFactory.Create(new Rect(), _anchor);
            _pane.Width = w;
			// Must be assigned before the next line, because Height reads _height.
			_height = h;
            _pane.Height = Height;
            _pane.Location = Point.Origin;
            _pane.SetColor(new Color(150, 150, 150, 150));
            _pane.ScrollWheelMoved += ScrollWheelMoved;
            _pane.Enable();

            if(up == null)
            {
                up = rectangleFactory.Create(_anchor);
                up.Width = DEFAULT_BUTTON_WIDTH;
                up.Height = DEFAULT_BUTTON_WIDTH;
                up.SetColor(new Color(75, 75, 75));
            }
            else
            {
                up.ChangeParentTo(_anchor);
            }
            up.ZIndex = 2;
            _upBtn = up;
           
            if(down == null)
            {
                down = rectangleFactory.Create(_anchor);
                down.Width = DEFAULT_BUTTON_WIDTH;
                down.Height = DEFAULT_BUTTON_WIDTH;
                down.SetColor(new Color(75, 75, 75));
            }
            else
            {
                down.ChangeParentTo(_anchor);
            }
            down.ZIndex = 2;
            _dwnBtn = down;
           
            if(scrollBar == null)
            {
                scrollBar = rectangleFactory.Create(_anchor);
                // The bar is as wide as the wider of the two buttons.
                scrollBar.Width = Math.Max(up.Width, down.Width);
                scrollBar.Height = Height;
                _scrollBarColor = new Color(255, 255, 255, 50);
                scrollBar.SetColor(_scrollBarColor);
            }
            else
            {
                scrollBar.ChangeParentTo(_anchor);
            }
            scrollBar.ZIndex = 1;
            _scrollBar = scrollBar;

            _scrollBar.Location = _pane.Location + new Point(_pane.Width - _scrollBar.Width, 0);
            _scrollBar.ScrollWheelMoved += ScrollWheelMoved;
            _scrollBar.Enable();

            _upBtn.Location = _pane.Location + new Point(_pane.Width - _upBtn.Width, 0);
            _upBtn.Pressed += UpBtn_Pressed;
            _upBtn.ScrollWheelMoved += ScrollWheelMoved;
            _upBtn.Enable();

            _dwnBtn.Location = _pane.Location + new Point(_pane.Width-_dwnBtn.Width, _pane.Height - _dwnBtn.Height);
            _dwnBtn.Pressed += DownBtn_Pressed;
            _dwnBtn.ScrollWheelMoved += ScrollWheelMoved;
            _dwnBtn.Enable();

            if (slider == null)
            {
                slider = rectangleFactory.Create(_anchor);
                slider.Width = _scrollBar.Width;
                // The default slider is 20% of the bar height. With h = 200 and 25-unit buttons,
                // it is 40 high and travels from 25 to 135.
                slider.Height = _scrollBar.Height * 0.2;
                _sliderColor = new Color(125, 125, 125);
                _sliderPressedColor = new Color(125, 125, 125);
                slider.SetColor(new Color(125, 125, 125));
            }
            else
            {
                _sliderColor = slider.GetColor();
                _sliderPressedColor = slider.GetColor();
                slider.ChangeParentTo(_anchor);
            }
            slider.ZIndex = 2;
            _sliderBtn = slider;
            MIN_BTN_LOC = _upBtn.Height;
            MAX_BTN_LOC = _pane.Height - _dwnBtn.Height - _sliderBtn.Height;
            // Taken now, before AddItem can enlarge the pane.
            _paneHeight = _pane.Height;
            
            _sliderBtn.Location = _pane.Location + new Point(_pane.Width - _dwnBtn.Width, MIN_BTN_LOC);
            _sliderBtn.PressBegan += SliderBtn_PressBegan;
            _sliderBtn.PressEnded += SliderBtn_PressEnded;
            _sliderBtn.ScrollWheelMoved += ScrollWheelMoved;
            // Subscribed for the whole lifetime, so any drag state is cleared wherever the input
            // ends.
            _input.InputEnded += InputManager_DragEnded;
            _sliderBtn.Enable();

            _topMask = rectangleFactory.Create(new Rect(), _anchor);
            _topMask.Width = _pane.Width;
            // A 600-unit band is placed above and another below the visible area.
            // PassthroughEvents is false on both, so presses there do not reach hidden content.
            _topMask.Height = 600;
            _topMask.SetColor(Colors.White);
            _topMask.Enable();
            _topMask.PassthroughEvents = false;

            _bottomMask = rectangleFactory.Create(new Rect(), _anchor);
            _bottomMask.Width = _pane.Width;
            _bottomMask.Height = 600;
            _bottomMask.SetColor(Colors.White);
            _bottomMask.Enable();
            _bottomMask.PassthroughEvents = false;

            UpdateMaskLocs();

            // Stays hidden until AddItem finds content taller than the view.
            IsScrollbarVisible = false;
            _scrolling = false;
        }

        public Point Location
        {
            get { return _anchor.Location; }
            set
            {
                _anchor.Location = value;
                // The mask positions are recomputed here. They are relative to the anchor, so they
                // move with it.
                UpdateMaskLocs();
            }
        }
        public double X { get { return Location.X; } set { Location = new Point(value, Location.Y); } }
        public double Y { get { return Location.Y; } set { Location = new Point(Location.X, value); } }
        public double Width { get {return _pane.Width;} set {_pane.Width = value;}}

        public double VisibleWidth
        {
            // With the scrollbar shown, the usable width shrinks by the up button's width.
            get { return IsScrollbarVisible ? _pane.Width - _upBtn.Width : _pane.Width; }
        }

        public bool IsScrollbarVisible
        {
            // The bar's visibility stands for all four scrollbar parts, because the setter always
            // changes them together.
            get { return _scrollBar.Visible; }
            private set
            {
                _scrollBar.Visible = value;
                _upBtn.Visible = value;
                _dwnBtn.Visible = value;
                _sliderBtn.Visible = value;
            }
        }

        public double Height
        {
            get { return _height; }
            // The visible height is fixed, and the masks, slider range and scroll limit are all
            // built on it.
            set { throw new NotSupportedException(); }
        }

        public ISprite UpButton
        {
            get
            {
                return _upBtn;
            }
        }
        public ISprite DownButton
        {
            get
            {
                return _dwnBtn;
            }
        }
        public ISprite SliderButton
        {
            get
            {
                return _sliderBtn;
            }
        }

        public bool Visible
        {
            get
            {
                 return _anchor.Visible;
            }
            set
            {
                 _anchor.Visible = value;
            }
        }

        public int ZIndex
        {
            get
            {
                return _anchor.ZIndex;
            }
            set
            {
                _anchor.ZIndex = (value);
            }
        }

        public Color PaneBackgroundColor { get{return _pane.GetColor();} set{_pane.SetColor(value);}}
        public Color ScrollBarColor {get{return _scrollBar.GetColor();} set{_scrollBarColor = value; _scrollBar.SetColor(value);}}
        public Color MaskColor { get { return _topMask.GetColor(); } set { _topMask.SetColor(value); _bottomMask.SetColor(value); } }


        public int ScrollIncrement
        {
            get { return _scrollInc; }
            set 
            { 
                if (value <= 0) 
                { 
                    throw new ArgumentException("ScrollIncrement must be greater than zero."); 
                }
                _scrollInc = value; 
            }
        }

        public double ScrollPercentage
        {
            get 
            {
                // Example: pane Y of -50 with a maximum of 200 gives 0.25. When nothing can
                // scroll, the result is 0 and no division by zero occurs.
                return (_maxScrollLoc > 0) ? -_pane.Y / _maxScrollLoc : 0;
            }
        }

        public double ScrollLocation
        {
            get 
            {
                return -_pane.Y;
            }
        }

        public bool TouchScrollEnabled
        {
            get
            {
                return _touchScrollingEnabled;
            }

            set
            {
                // Unless _isTouchScreen is true, the assignment is ignored and the getter keeps
                // returning its earlier value.
                if (_isTouchScreen)
                {
                    _touchScrollingEnabled = value;

                    if (value)
                    {
                        _pane.PressBegan += TouchScroll_PressBegan;
                    }
                    else
                    {
                        _pane.PressBegan -= TouchScroll_PressBegan;
                    }
                }
            }
        }

        public void ChangeParentTo(ISprite parentSprite, bool forceImmediateSpriteReorder=false)
        {
            _anchor.ChangeParentTo(parentSprite, forceImmediateSpriteReorder);
        }

        public void AddItem(IVisibleComponent c, double xOffset = 0, double yOffset = 0)
        {
            AddItem(c, new Point(xOffset, yOffset));
        }

        /// <summary>
        /// Reparents a supported item to the pane, places it below the previous item and updates
        /// the scroll range and scrollbar. ISprite is tested first, so a type that matches several
        /// branches takes the sprite path and is the only kind resized to fit. Unsupported types
        /// throw before anything is added.
        /// </summary>
        public void AddItem(IVisibleComponent c, Point offsetLoc)
        {
            if (c is ISprite)
            {
                (c as ISprite).ChangeParentTo(_pane);
                ResizeSprite(c as ISprite, offsetLoc);
            }
            else if (c is IVerticalScrollPane)
            {
                (c as IVerticalScrollPane).ChangeParentTo(_pane);
            }
            else if (c is ISelectableText)
            {
                (c as ISelectableText).ChangeParentTo(_pane);
            }
            else if (c is IParagraphWithBoxes)
            {
                (c as IParagraphWithBoxes).ChangeParentTo(_pane);
                (c as IParagraphWithBoxes).AttachScrollWheelEvent(ScrollWheelMoved);
            }
            else if (c is IMultipleChoice)
            {
                (c as IMultipleChoice).ChangeParentTo(_pane);
            }
            else
            {
                throw new NotImplementedException("Attempted to add an item to the scroll pane that is not yet compatible.");
            }

            c.Location = offsetLoc;

            if (_sprites.Any())
            {
                // The offset is relative to the previous item's bottom. Example: the last item is
                // at Y 40 with height 30, and a yOffset of 10 puts this item at 80.
                c.Y += _sprites.Last().Y + _sprites.Last().Height;
            }

            _sprites.Add(c);
            
            UpdateMaxScrollLoc();

            if (_maxScrollLoc > 0) 
            {
                if (!IsScrollbarVisible)
                {
                    // The scrollbar is about to appear for the first time, so every centred item,
                    // including c if it is one, moves left by half the bar width (12.5 for a
                    // 25-wide bar).
                    foreach (var sprite in _centeredSprites) 
                    {
                        sprite.X = sprite.X - (_scrollBar.Width / 2);
                    }
                }
                else
                {
                    // The earlier centred items were already shifted when the bar appeared, so
                    // only this new one needs shifting.
                    if (_centeredSprites.Contains(c))
                    {
                        c.X -= _scrollBar.Width / 2;
                    }
                    
                }
                IsScrollbarVisible = true;
            }

            // The pane never becomes shorter than the visible height, so the drawn background
            // still fills the view when there is little content.
            _pane.Height = Math.Max(Height, _sprites.Last().Y + _sprites.Last().Height);

            if (_scaleSlider)
            {
                // Slider length is proportional to the visible fraction of the track. Example:
                // visible 200, content 400, buttons 25 each gives 200/400 × 150 = 75, and the
                // maximum slider position becomes 100.
                _sliderBtn.Height = _paneHeight / _pane.Height * (_paneHeight - UpButton.Height - DownButton.Height);
                MAX_BTN_LOC = _paneHeight - _dwnBtn.Height - _sliderBtn.Height;
            }
        }

        public void UpdateMaxScrollLoc()
        {
            // Needs at least one item; Last() throws on an empty list.
            _maxScrollLoc = _sprites.Last().Y + _sprites.Last().Height - Height;
        }

        public void AddCenteredItem(IVisibleComponent c)
        {
            _centeredSprites.Add(c);
            // Centred across the full pane width. Example: width 300 and an item width of 100 give
            // X 100, before any scrollbar shift.
            var paneCenter = (Width / 2) - (c.Width / 2);
            AddItem(c, new Point(paneCenter, 0));
        }

        /// <summary>
        /// Detaches every handler this class attached and disposes the parts it owns. An added item
        /// is disposed only if it implements IDisposable, and a paragraph has the wheel handler
        /// removed from it first.
        /// </summary>
        public void Dispose()
        {
            _upBtn.Pressed -= UpBtn_Pressed;
            _dwnBtn.Pressed -= DownBtn_Pressed;
            _sliderBtn.PressBegan -= SliderBtn_PressBegan;
            _sliderBtn.PressEnded -= SliderBtn_PressEnded;
            _pane.PressBegan -= TouchScroll_PressBegan;

            _input.InputEnded -= InputManager_DragEnded;
            _input.InputMoved -= InputManager_DragMoved;

            _pane.Dispose();
            _upBtn.Dispose();
            _dwnBtn.Dispose();
            _sliderBtn.Dispose();
            _scrollBar.Dispose();
            _topMask.Dispose();
            _bottomMask.Dispose();

            foreach(var sprite in _sprites.Where(s => s is IDisposable))
            {
                if (sprite is IParagraphWithBoxes)
                {
                    (sprite as IParagraphWithBoxes).RemoveScrollWheelEvent(ScrollWheelMoved);
                }
                
                (sprite as IDisposable).Dispose();
            }
        }

        public double GetScrollBarWidth()
        {
            return _scrollBar.Width;
        }

        private void ResizeSprite(ISprite s, Point offset)
        {
            // Space left of the scrollbar after the X offset. Example: width 300, bar 25 and
            // offset 25 give 250.
            var effectiveWidth = Width - _scrollBar.Width - offset.X;
            
            if (s.Width <= effectiveWidth)
            {
                return;
            }

            if (s is IText)
            {
                // Text only gets a narrower width, so it keeps its own height handling.
                s.Width = effectiveWidth;
            }
            else
            {
                // Other sprites keep their aspect ratio. A 500x200 image in 250 units of space
                // becomes 250x100.
                var changeRatio = effectiveWidth / s.Width;
                s.Width = effectiveWidth;
                s.Height = s.Height * changeRatio;
            }
        }

        private void ScrollByAmount(double scrollAmt)
        {
            // Content that fits entirely is not scrolled.
            if (_maxScrollLoc < 0) { return; }

            // A positive amount raises the pane's Y toward zero, which shows earlier content.
            // Example: -30 plus 5 gives -25.
            ScrollTo(_pane.Y + scrollAmt);
        }

        private void ScrollByPercent(double percentage)
        {
            if (_maxScrollLoc < 0) { return; }
            if (percentage > 1 || percentage < 0) { throw new ArgumentException("scroll percentage must be between 0 and 1 (inclusive)", "percentage"); }

            // Maps 0 to the top (Y 0) and 1 to the bottom (Y -_maxScrollLoc).
            ScrollTo(-_maxScrollLoc * percentage);
        }
        
        private void ScrollTo(double scrollLoc)
        {
            // Math.Max keeps the lower bound at or below zero when content is shorter than the
            // view, so the range stays valid.
            _pane.Y = scrollLoc.Clamp(-Math.Max(_maxScrollLoc, 0), 0);
        }

        public void SetScrollPercentage(double percentage)
        {
            ScrollByPercent(percentage);
            UpdateSliderLoc();
        }

        /// <summary>
        /// posY is a distance down the content, so it is negated into pane coordinates.
        /// </summary>
        public void SetScrollByPosition(double posY)
        {
            ScrollTo(-posY);
            UpdateSliderLoc();
        }

        public WaitEvent SmoothScrollTo(double scrollLoc, float scrollTimeInMs, double offsetFromTop)
        {
            // scrollLoc is a Y in anchor space. The pane moves by the difference, so a point
            // currently at scrollLoc ends up offsetFromTop below the top mask's bottom edge. That
            // edge is Y 0 while the mask keeps its constructed size and place.
            var scrollAmt = _pane.Y - scrollLoc;
            var yDest = _topMask.Location.Y + _topMask.Height + offsetFromTop + scrollAmt;
            // The returned event lets the caller wait for the slide to finish. This path does not
            // clamp the destination to the scroll range.
            return _pane.SlideTo(new Point(_pane.X, yDest), scrollTimeInMs, 0);
        }

        protected void UpBtn_Pressed(object sender, PressEventArgs e)
        {
            ScrollByAmount(ScrollIncrement);
            UpdateSliderLoc();
        }

        protected void DownBtn_Pressed(object sender, PressEventArgs e)
        {
            ScrollByAmount(-ScrollIncrement);
            UpdateSliderLoc();
        }

        private void InputManager_DragMoved(object sender, InputControllerEventArgs inputControllerEventArgs)
        {
            var deltaY = inputControllerEventArgs.InputPoint.Y - _startDragLoc;

            if (_touchScrolling)
            {
                // In a touch drag the finger drags the content, so a downward movement moves the
                // slider up.
                deltaY *= -1;
            }

            // The slider position is clamped, converted to a fraction of its travel and applied as
            // a scroll percentage. The slider is then repositioned from the resulting scroll, so
            // the two cannot drift apart.
            var newScrollBtnLoc = (_startBtnLoc + deltaY).Clamp(MIN_BTN_LOC, MAX_BTN_LOC);
            ScrollByPercent((newScrollBtnLoc - MIN_BTN_LOC) / (MAX_BTN_LOC - MIN_BTN_LOC));
            UpdateSliderLoc();
        }	

        private void SliderBtn_PressBegan(object sender, PressEventArgs e)
        {
            // The pressed colour is applied before the guard, so it shows even when a drag is
            // already in progress.
            _sliderBtn.SetColor(_sliderPressedColor);
            
            if (_scrolling)
            {
                return;
            }

            _scrolling = true;

            _startDragLoc = e.Point.Y;
            _startBtnLoc = _sliderBtn.Y;
			// Moves are tracked through the input controller, not the slider, so dragging
			// continues after the pointer leaves the slider.
			_input.InputMoved += InputManager_DragMoved;
        }

        private void SliderBtn_PressEnded(object sender, PressEventArgs pressEventArgs)
        {
            if (!_scrolling)
            {
                return;
            }

            // Only the colour is reset here. The drag itself ends in InputManager_DragEnded when
            // the input is released.
            _sliderBtn.SetColor(_sliderColor);
        }

        private void InputManager_DragEnded(object sender, InputControllerEventArgs inputControllerEventArgs)
        {
            _sliderBtn.SetColor(_sliderColor);
            _scrolling = false;
            _touchScrolling = false;
			_input.InputMoved -= InputManager_DragMoved;
        }

        private void TouchScroll_PressBegan(object sender, PressEventArgs e)
        {
            if(_touchScrolling)
            {
                return;
            }

            _touchScrolling = true;
            // Reuses the slider's start logic, so the drag is measured from the slider's current
            // position.
            SliderBtn_PressBegan(sender, e);
        }

        public void ScrollWheelMoved(object sender, ScrollWheelEventArgs args)
        {
            // Delta is multiplied by -500. The increment is replaced temporarily so the normal
            // button handlers do the clamping and update the slider. The saved value is restored
            // afterwards. A delta that gives an increment of 0 is ignored, because the
            // ScrollIncrement setter rejects 0.
            var origScrollAmt = args.Delta * ScrollbarScrollWheelDeltaPerTick;
            if ((int)origScrollAmt == 0)
            {
                return;
            }
            var tmp = ScrollIncrement;
            ScrollIncrement = Math.Abs((int)origScrollAmt);
           
            // The sign picks the direction. A delta of -0.02 gives a step of 10 through the down
            // handler, and 0.1 gives 50 through the up handler.
            if(args.Delta < 0)
            {
                DownBtn_Pressed(new object(), new PressEventArgs());
            }
            else
            {
                UpBtn_Pressed(new object(), new PressEventArgs());
            }
            
            ScrollIncrement = tmp;
        }
        
        /// <summary>
        /// Replaces both buttons and recomputes the slider range from the original visible height.
        /// The slider goes back to the top of its track and reaches the current scroll position at
        /// the next scroll. The new buttons take the current scrollbar visibility.
        /// </summary>
        public void SetButtonSprites(ISprite upBtn, ISprite downBtn)
        {
            _upBtn = upBtn;
            _upBtn.ChangeParentTo(_anchor);
            _upBtn.Location = _pane.Location + new Point(_pane.Width - _upBtn.Width, 0);
            _upBtn.Pressed += UpBtn_Pressed;
            _upBtn.ScrollWheelMoved += ScrollWheelMoved;
            _upBtn.Enable();

            MIN_BTN_LOC = _upBtn.Height;

            _dwnBtn = downBtn;
            _dwnBtn.ChangeParentTo(_anchor);
            _dwnBtn.Location = _pane.Location + new Point(_pane.Width - _dwnBtn.Width, _paneHeight - _dwnBtn.Height);
            _dwnBtn.Pressed += DownBtn_Pressed;
            _dwnBtn.ScrollWheelMoved += ScrollWheelMoved;
            _dwnBtn.Enable();

            MAX_BTN_LOC = _paneHeight - _dwnBtn.Height - _sliderBtn.Height;

            _sliderBtn.Location = _pane.Location + new Point(_pane.Width - _dwnBtn.Width + 5, MIN_BTN_LOC);

            _upBtn.Visible = IsScrollbarVisible;
            _dwnBtn.Visible = IsScrollbarVisible;
        }

        public void SetSliderColor(Color slider)
        {
            _sliderColor = slider;
            _sliderBtn.SetColor(_sliderColor);
        }

        public void SetSliderPressedColor(Color sliderPressed)
        {
            // Only stored. It is applied at the next press.
            _sliderPressedColor = sliderPressed;
        }

        public void SetSliderWidthOffset(double offset)
        {
            // Narrows the slider and shifts it right by half the offset so it stays centred. For a
            // 25-wide bar, an offset of 10 gives a width of 15 shifted by 5.
            _sliderBtn.Width = _scrollBar.Width - offset;
            _sliderBtn.Location = _pane.Location + new Point(_pane.Width - _dwnBtn.Width + (offset / 2), MIN_BTN_LOC);
        }

        private void UpdateSliderLoc()
        {
            // Example: with a range of 25 to 135 and a scroll of 0.5, the slider goes to 80.
            _sliderBtn.Y = MIN_BTN_LOC + ScrollPercentage * (MAX_BTN_LOC - MIN_BTN_LOC);
        }

        private void UpdateMaskLocs()
        {
            // The masks sit just outside the visible band, one ending at Y 0 and one starting at
            // Height.
            _topMask.Location = new Point(0, -600);
            _bottomMask.Location = new Point(0, Height);
        }
    }
	
}
