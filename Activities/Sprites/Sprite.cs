/*
 * Wraps a native sprite controller in a tree of parent and child sprites that share opacity,
 * visibility, layer and resizing. Location is kept relative to a registration point and converted
 * to and from the controller's local position. Press and scroll input is dispatched to
 * subscribers, with an optional grow-and-shrink "jiggle" while a press is inside. Move, arc, fade,
 * resize and rotation tweens are built through the tween factory and returned as WaitEvents, and
 * the controller's completion events dispose them. The constructor registers the sprite with its
 * parent and the layout manager, and Dispose undoes both and then disposes every child.
 */
namespace Imagine.Activities.Sprites
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using QuaviTix;
    using QuaviTix.Extensions;
    using Interface.Enum;
    using Interface.Event;
    using Interface.Framework;
    using Interface.Manager;
    using Interface.Primitives;
    using Interface.Sprites;
    using Uniject.ActivityFramework;
    using Uniject.Impl;
    using Color = QuaviTix.Color;
    using EventArgs = System.EventArgs;
    using Point = QuaviTix.Point;
    using Rect = QuaviTix.Rect;

    /// <summary>
    /// Subclasses supply NaturalWidth, NaturalHeight and SpriteType; Width and Height here are
    /// plain stored values that subclasses may override.
    /// </summary>
    public abstract class Sprite : IDisposable, ISprite, IVisibleComponent
    {
        /// <summary>
        /// StartJig multiplies the current scale by this factor and StopJig divides by it. With
        /// NaturalWidth 100 and Width 100, a press gives Resize(1.075), so the width becomes 107.5,
        /// and the release gives 107.5 / 100 / 1.075 = 1, so the width returns to 100.
        /// </summary>
        protected const double JIGGABLE_FACTOR = 1.075f;
        private bool _disposed;
        protected readonly LayoutManager LayoutManager;
        protected readonly TweenFactory TweenFactory;
        protected readonly StateManager StateManager;
        protected double _scale;
        protected Color _color;
        /// <summary>
        /// Compared in the ZIndex setter so that only real changes trigger a layout update.
        /// </summary>
        protected int _zIndex;
        /// <summary>
        /// Caches the controller's reported rotation and is refreshed at the end of every Rotate
        /// call.
        /// </summary>
        private double _rotation;

        /// <summary>
        /// Location is set to the offscreen point before ParentSprite is assigned, so that first
        /// conversion treats the sprite as a root with a zero reg point. Subscribing to the
        /// controller's completion events here is what later disposes finished tweens.
        /// </summary>
        protected Sprite(string mediaName, ISprite parentSprite, ISpriteController sprite,
            LayoutManager layoutManager, TweenFactory tweenFactory, StateManager stateManager)
        {
            Logger = sprite.Logger;
            LayoutManager = layoutManager;
            TweenFactory = tweenFactory;
            StateManager = stateManager;
            Children = new List<ISprite>();

            MediaName = mediaName;
            SpriteController = sprite;
            SpriteController.Name = "Sprite_" + mediaName;
            SpriteController.MoveCompleted += OnMoveCompleted;
            SpriteController.FadeCompleted += OnFadeCompleted;
            SpriteController.FadeUpdated += OnFadeUpdated;
            SpriteController.ResizeCompleted += OnResizeCompleted;
            Vars = new Dictionary<string, object>();
            Location = SpriteConstants.OffscreenLocation;
            Dragging = new Dragging(this, stateManager);
            _scale = 1;
            _color = DefaultColor;

            ParentSprite = parentSprite;
            if (ParentSprite != null)
            {
                ParentSprite.AddChild(this);
            }

            // The layout manager is given the sprite only after the parent link exists, so it sees
            // the final tree position.
            LayoutManager.AddSprite(this);

            // For Unity-backed controllers, the game object gets a back-reference to this Sprite.
            var sc = sprite as UnitySpriteController;
            if (sc != null)
            {
                var uo = sc.GameObject as UnityGameObject;
                if (uo != null)
                {
                    uo.ILObject = this;
                }
            }
        }

        public event EventHandler<PressEventArgs> PressBegan;
        public event EventHandler<PressEventArgs> PressEnded;
        public event EventHandler<PressEventArgs> DoubleTapped;
        public event EventHandler<PressEventArgs> PressMoved;
        public event EventHandler<PressEventArgs> Pressed;
        public event EventHandler<ScrollWheelEventArgs> ScrollWheelMoved;
        public event EventHandler MoveCompleted;
        public event EventHandler FadeCompleted;
        public event EventHandler ResizeCompleted;
        public event EventHandler Disposed;

        public ISpriteController SpriteController { get; set; }
        public ILogger Logger { get; private set; }
        public ISprite ParentSprite { get; private set; }
        public string MediaName { get; private set; }
        public Dictionary<string, object> Vars { get; set; }
        public bool IsEnabled { get; private set; }
        public bool WasPressInsideCurrentSprite { get; set; }
        public bool LostFocus { get; set; }
        public IDragging Dragging { get; private set; }
        public bool IsResized { get; internal set; }
        public List<ISprite> Children { get; internal set; }
        protected MoveTween XTween { get; set; }
        protected MoveTween YTween { get; set; }
        private MoveTween _riseTween;
        protected ResizeTween WidthTween { get; set; }
        protected ResizeTween HeightTween { get; set; }
        protected OpacityTween OpacityTween { get; set; }

        /// <summary>
        /// Every set copies the same value onto each child and overrides the child's own opacity.
        /// Fade tweens write through this setter, so a fade cascades down the whole subtree.
        /// </summary>
        private double _opacity = 1;
        public virtual double Opacity
        {
            get { return _opacity; }
            set
            {
                _opacity = value;
                foreach (var child in Children)
                {
                    child.Opacity = value;
                }
            }
        }

        public abstract int NaturalWidth { get; }
        public abstract int NaturalHeight { get; }
        public abstract SpriteType SpriteType { get; }

        /// <summary>
        /// The getter maps the native local position to a Point, passing whether this is a root,
        /// and adds RegPoint. The setter reverses this and keeps the native z. Example: with
        /// RegPoint (50,50) and a native position that maps to (10,10), Location is (60,60).
        /// </summary>
        public virtual Point Location
        {
            get { return SpriteController.LocalPosition.ToPoint(ParentSprite == null).Add(RegPoint); }
            set { SpriteController.LocalPosition = value.LocationToNative(RegPoint, SpriteController.LocalPosition.z, ParentSprite); }
        }

        public virtual double Width { get; set; }

        public virtual double Height { get; set; }

        /// <summary>
        /// Each set rebuilds Location from the other current coordinate, so every write round-trips
        /// through the native position.
        /// </summary>
        public double X
        {
            get { return Location.X; }
            set { Location = new Point(value, Location.Y); }
        }

        public double Y
        {
            get { return Location.Y; }
            set { Location = new Point(Location.X, value); }
        }

        /// <summary>
        /// The rectangle's origin is the mapped native position without RegPoint, plus the summed X
        /// and Y of all ancestors; its size is the current Width by Height.
        /// </summary>
        public virtual Rect ScreenRect
        {
            get
            {
                var point = SpriteController.LocalPosition.ToPoint(ParentSprite == null);
                return new Rect(OffsetFromParentsX + point.X, OffsetFromParentsY + point.Y, Width, Height);
            }
        }

        public bool PassthroughEvents { get; set; }

        public double ScreenX { get { return ScreenRect.X; } }
        public double ScreenY { get { return ScreenRect.Y; } }
        public Point ScreenLocation { get { return new Point(ScreenX, ScreenY); } }

        /// <summary>
        /// Walks up the parent chain and adds each ancestor's X, which itself includes that
        /// ancestor's reg point. A parent at X 100 under a grandparent at X 20 gives 120.
        /// </summary>
        public double OffsetFromParentsX
        {
            get
            {
                double x = 0;
                ISprite p = ParentSprite;
                while (p != null)
                {
                    x += ((IVisibleComponent)p).X;
                    p = p.ParentSprite;
                }
                return x;
            }
        }
        public double OffsetFromParentsY
        {
            get
            {
                double y = 0;
                ISprite p = ParentSprite;
                while (p != null)
                {
                    y += ((IVisibleComponent)p).Y;
                    p = p.ParentSprite;
                }
                return y;
            }
        }

        /// <summary>
        /// The layout manager is only asked to re-sort when the value actually changes.
        /// </summary>
        public virtual int ZIndex
        {
            get { return _zIndex; }
            set
            {
                if (value != _zIndex)
                {
                    _zIndex = value;
                    LayoutManager.UpdateSprites();
                }
            }
        }

        private Point _regPoint = new Point(0, 0);
        /// <summary>
        /// The setter first rebuilds the Location from the old reg point, then reassigns it under
        /// the new one. Location therefore keeps its value while the native position shifts.
        /// Example: Location (100,100) with reg (0,0), then reg set to (20,20): Location stays
        /// (100,100), and the native point moves to (80,80).
        /// </summary>
        public virtual Point RegPoint
        {
            get { return _regPoint; }
            set
            {
                var oldRegPointX = _regPoint;
                _regPoint = value;
                Location = SpriteController.LocalPosition.ToPoint(ParentSprite == null).Add(oldRegPointX);
            }
        }

        /// <summary>
        /// Example: Width 200, Height 100, old reg (0,0), Location (10,10). The new reg is
        /// (100,50), and the native point moves to (-90,-40). With keepSpriteInPlace, Location
        /// becomes (110,60), which puts the native point back at (10,10). Only keepSpriteInPlace is
        /// passed to children, so ignoreTextSprites filters only this sprite's direct children.
        /// </summary>
        public void CenterRegPoint(bool keepSpriteInPlace = false, bool centerChildren = true, bool ignoreTextSprites = false)
        {
            var oldReg = RegPoint;
            RegPoint = new Point(Width / 2, Height / 2);
            if (keepSpriteInPlace)
                Location = Location.Add(RegPoint.Subtract(oldReg));

            if (centerChildren)
            {
                foreach (var child in Children)
                {
                    if (ignoreTextSprites && (child is Text))
                        continue;
                    child.CenterRegPoint(keepSpriteInPlace);
                }
            }

        }

        private bool _visibleToSelf = true;
        /// <summary>
        /// Records this sprite's own visibility choice, separate from _visible, which also reflects
        /// whether its ancestors are shown.
        /// </summary>
        public bool VisibleToSelf
        {
            get { return _visibleToSelf; }
            private set { _visibleToSelf = value; }
        }

        private bool _visible = true;
        /// <summary>
        /// Sets the sprite's own flags through ElementVisible, which also updates the controller
        /// and IsClickable. It then pushes the value down, so children hidden by their own choice
        /// stay hidden.
        /// </summary>
        public virtual bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                VisibleToSelf = ElementVisible = value;
                foreach (var child in Children)
                {
                    child.HideOrShowChildWithParent(value);
                }
            }
        }

        /// <summary>
        /// Effective visibility is the parent's visibility AND this sprite's own choice, and that
        /// combined value is passed on to grandchildren. IsClickable is computed from the incoming
        /// visible argument and IsEnabled.
        /// </summary>
        public void HideOrShowChildWithParent(bool visible)
        {
            SpriteController.Visible = _visible = visible && VisibleToSelf;
            IsClickable = visible && IsEnabled;

            foreach (var child in Children)
                child.HideOrShowChildWithParent(_visible);
        }

        /// <summary>
        /// Changes only this sprite's native visibility and its own choice; it does not recurse
        /// into children.
        /// </summary>
        public virtual bool ElementVisible
        {
            get { return SpriteController.Visible; }
            set
            {
                VisibleToSelf = value;
                SpriteController.Visible = value;
                IsClickable = value && IsEnabled;
            }
        }

        /// <summary>
        /// Recomputed by the visibility setters and by Enable and Disable.
        /// </summary>
        public bool IsClickable { get; protected set; }

        public bool IsJiggable { get; set; }

        /// <summary>
        /// Builds a new grey Color instance on each read.
        /// </summary>
        public static Color DefaultColor
        {
            get { return new Color(120, 120, 120); }
        }

        /// <summary>
        /// Centres the reg point while keeping the sprite in place, then resizes by a scale taken
        /// from the current width against the natural width. Both dimensions use that width-derived
        /// scale.
        /// </summary>
        protected virtual void StartJig()
        {
            CenterRegPoint(true, ignoreTextSprites: false);
            var scale = Width / NaturalWidth;
            Resize(scale * JIGGABLE_FACTOR, true);
        }

        protected virtual void StopJig()
        {
            var scale = Width / NaturalWidth;
            Resize(scale / JIGGABLE_FACTOR, true);
        }

        /// <summary>
        /// The jiggle runs even when no handler is attached or the sprite is disposed. Subscribers
        /// are only called while the sprite is not disposed.
        /// </summary>
        public void FirePressBegan(object sender, PressEventArgs e)
        {
            if (IsJiggable)
                StartJig();

            if (PressBegan != null && !_disposed)
            {
                var senderS = sender as Sprite;
                Logger.Debug("PressBegan: " + (senderS == null ? "[null]" : senderS.MediaName) + " " + e.Point);
                PressBegan(sender, e);
            }
        }

        /// <summary>
        /// Shrinks only if the press ended inside. A press that left earlier was already shrunk by
        /// FirePressMoved through PressLeft.
        /// </summary>
        public void FirePressEnded(object sender, PressEventArgs e)
        {
            if (IsJiggable && e.PressIsInside)
                StopJig();

            if (PressEnded != null && !_disposed)
            {
                var senderS = sender as Sprite;
                Logger.DebugFormat("PressEnded: {0} {1} {2}", senderS == null ? "[null]" : senderS.MediaName, e.Point, e.PressIsInside ? "Inside" : "Outside");
                PressEnded(sender, e);
            }
        }

        public void FireDoubleTapped(object sender, PressEventArgs e)
        {
            if (DoubleTapped != null && !_disposed)
            {
                var senderS = sender as Sprite;
                Logger.DebugFormat("DoubleTapped: {0} {1} {2}", senderS == null ? "[null]" : senderS.MediaName, e.Point, e.PressIsInside ? "Inside" : "Outside");
                DoubleTapped(sender, e);
            }
        }

        /// <summary>
        /// Keeps the jiggle in step as a press crosses the edge: leaving shrinks the sprite and
        /// re-entering grows it. Logging happens only while dragging is enabled, but handlers are
        /// called either way.
        /// </summary>
        public void FirePressMoved(object sender, PressEventArgs e)
        {
            if (IsJiggable)
            {
                if (e.PressLeft)
                    StopJig();
                else if (e.PressEntered)
                    StartJig();
            }

            if (PressMoved != null && !_disposed)
            {
                var senderS = sender as Sprite;
                if (Dragging.IsEnabled)
                {
                    Logger.DebugFormat("PressMoved: {0} {1} {2}", senderS == null ? "[null]" : senderS.MediaName, e.Point, e.PressIsInside ? "Inside" : "Outside");
                }

                PressMoved(sender, e);
            }
        }

        /// <summary>
        /// The log line tolerates a null event argument; handlers still receive it as given.
        /// </summary>
        public void FirePressed(object sender, PressEventArgs e)
        {
            if (Pressed != null && !_disposed)
            {
                var senderS = sender as Sprite;
                Logger.DebugFormat("Pressed: {0} {1}", senderS == null ? "[null]" : senderS.MediaName, e == null ? "[null]" : e.Point.ToString());
                Pressed(sender, e);
            }
        }

        public void FireScrollWheelMoved(object sender, ScrollWheelEventArgs e)
        {
            if (ScrollWheelMoved != null && !_disposed)
            {
                var senderS = sender as Sprite;
                Logger.DebugFormat("ScrollWheelMoved: {0} {1}", senderS == null ? "[null]" : senderS.MediaName, e.Delta);
                ScrollWheelMoved(sender, e);
            }
        }

        public bool IsDisposed
        {
            get { return _disposed; }
        }

        /// <summary>
        /// Managed cleanup runs only when called from Dispose; the finalizer path just sets the
        /// flag. Controller events are unhooked before the controller is disposed. Disposed is
        /// raised before _disposed is set, so its handlers still see IsDisposed as false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    CleanupMoveTweens();
                    CleanupOpacityTween();
                    CleanupResizeTweens();

                    PressBegan = PressEnded = DoubleTapped = PressMoved = Pressed = null;
                    ScrollWheelMoved = null;
                    MoveCompleted = FadeCompleted = ResizeCompleted = null;
                    Dragging.Dispose();
                    if (SpriteController != null)
                    {
                        SpriteController.MoveCompleted -= OnMoveCompleted;
                        SpriteController.FadeCompleted -= OnFadeCompleted;
                        SpriteController.FadeUpdated -= OnFadeUpdated;
                        SpriteController.ResizeCompleted -= OnResizeCompleted;
                        SpriteController.Dispose();
                    }
                    if (ParentSprite != null)
                    {
                        ParentSprite.RemoveChild(this);
                    }
                    LayoutManager.RemoveSprite(this);
                    // Each child's Dispose calls RemoveChild on this sprite, which modifies
                    // Children, so the loop runs over a snapshot.
                    var children = Children.ToArray();
                    for (int i = 0; i < children.Length; i++)
                        children[i].Dispose();
                    Children.Clear();

                    Disposed.RaiseEvent(this, new EventArgs());
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Sprite()
        {
            Dispose(false);
        }

        /// <summary>
        /// Re-derives the native position from the current Location, RegPoint and parent without
        /// changing Location.
        /// </summary>
        protected void UpdateTransform()
        {
            SpriteController.LocalPosition = Location.LocationToNative(RegPoint, SpriteController.LocalPosition.z, ParentSprite);
        }

        /// <summary>
        /// Disposes the finished move tweens, then re-raises the event with this sprite as the
        /// sender.
        /// </summary>
        private void OnMoveCompleted(object sender, EventArgs eventArgs)
        {
            CleanupMoveTweens();
            MoveCompleted.RaiseEvent(this, eventArgs);
        }

        private void OnFadeCompleted(object sender, EventArgs eventArgs)
        {
            CleanupOpacityTween();
            FadeCompleted.RaiseEvent(this, eventArgs);
        }

        /// <summary>
        /// Only OpacityFadeEventArgs carries a value; any other argument type is ignored.
        /// </summary>
        private void OnFadeUpdated(object sender, EventArgs eventArgs)
        {
            var fadeArgs = eventArgs as OpacityFadeEventArgs;
            if (fadeArgs != null)
                Opacity = fadeArgs.CurrentOpacity;
        }

        protected virtual void OnResizeCompleted(object sender, EventArgs eventArgs)
        {
            CleanupResizeTweens();
            ResizeCompleted.RaiseEvent(this, eventArgs);
        }

        /// <summary>
        /// Parents the native controller as well, so the native hierarchy matches Children. There
        /// is no duplicate check, so adding the same sprite twice lists it twice.
        /// </summary>
        public void AddChild(ISprite sprite)
        {
            SpriteController.AddChild(sprite.SpriteController);
            Children.Add(sprite);
        }

        public bool HasChild(Sprite sprite)
        {
            return Children.Contains(sprite);
        }

        public void RemoveChild(ISprite sprite)
        {
            SpriteController.RemoveChild(sprite.SpriteController);
            Children.Remove(sprite);
        }

        /// <summary>
        /// The screen point and Location are captured before detaching. With a new parent, the old
        /// Location value is reapplied and converted against the new parent. With no parent, the
        /// screen point plus RegPoint is used, because Location includes the reg point.
        /// </summary>
        public void ChangeParentTo(ISprite parentSprite, bool forceImmediateSpriteReorder = false)
        {
            var screenPoint = new Point(ScreenX, ScreenY);
            var savedScreenLocation = Location;
            if (ParentSprite != null)
            {
                ParentSprite.RemoveChild(this);
            }

            ParentSprite = parentSprite;

            if (ParentSprite != null)
            {
                ParentSprite.AddChild(this);
                Location = savedScreenLocation;
            }
            else
            {
                Location = screenPoint + RegPoint;
            }

            if (forceImmediateSpriteReorder)
            {
                LayoutManager.ForceUpdateSpriteZOrder();
            }
            else
            {
                LayoutManager.UpdateSprites();
            }
        }

        public virtual Color GetColor()
        {
            return _color;
        }

        public virtual void SetColor(Color color)
        {
            _color = color;
        }

        /// <summary>
        /// IsClickable only changes here while the sprite is visible; otherwise the visibility
        /// setters recompute it from IsEnabled later.
        /// </summary>
        public virtual void Enable()
        {
            IsEnabled = true;

            if (Visible)
                IsClickable = true;
        }

        public virtual void Disable()
        {
            IsEnabled = false;

            if (Visible)
                IsClickable = false;
        }

        /// <summary>
        /// Existing move tweens are disposed first. The two new tweens, named movex and movey,
        /// write through the X and Y setters, with milliseconds converted to seconds. They are
        /// returned unstarted; callers begin them.
        /// </summary>
        protected virtual MoveTween[] CreateMoveTween(Point point, float milliseconds, EaseType easeType = EaseType.Linear, int delayMS = 0)
        {
            CleanupMoveTweens();
            XTween = TweenFactory.CreateMoveTween(SpriteController, newX => X = (float)newX, "movex", X, point.X, milliseconds / 1000, ParentSprite != null, true, easeType);
            YTween = TweenFactory.CreateMoveTween(SpriteController, newY => Y = (float)newY, "movey", Y, point.Y, milliseconds / 1000, ParentSprite != null, true, easeType);
            if (delayMS != 0)
            {
                XTween.Delay = delayMS / 1000f;
                YTween.Delay = delayMS / 1000f;
            }
            return new[] { XTween, YTween };
        }

        private void CleanupMoveTweens()
        {
            if (XTween != null) XTween.Dispose();
            if (YTween != null) YTween.Dispose();
            if (_riseTween != null) _riseTween.Dispose();
        }

        private void CleanupResizeTweens()
        {
            if (WidthTween != null) WidthTween.Dispose();
            if (HeightTween != null) HeightTween.Dispose();
        }

        private void CleanupOpacityTween()
        {
            if (OpacityTween != null) OpacityTween.Dispose();
        }

        /// <summary>
        /// X moves over the full duration with the factory's default ease. Y rises to apex.Y in
        /// half the time with QuadOut, then falls to endPoint.Y in the second half with QuadIn.
        /// Example: 1000 ms with a 200 ms delay means X and the rise start at 0.2 s, the fall
        /// starts at 0.7 s, and all three end at 1.2 s.
        /// </summary>
        public WaitEvent ArcTo(Point endPoint, Point apex, float milliseconds, int delayMs = 0)
        {
            CleanupMoveTweens();
            XTween = TweenFactory.CreateMoveTween(SpriteController, newX => X = (float)newX, "movex", X, endPoint.X, milliseconds / 1000, ParentSprite != null, true);
            var xTween2 = _riseTween = TweenFactory.CreateMoveTween(SpriteController, newY => Y = (float)newY, "movey", Y, apex.Y, milliseconds / 2000, ParentSprite != null, true, EaseType.QuadOut);
            YTween = TweenFactory.CreateMoveTween(SpriteController, newY => Y = (float)newY, "movey", apex.Y, endPoint.Y, milliseconds / 2000, ParentSprite != null, true, EaseType.QuadIn);

            if (delayMs != 0)
            {
                XTween.Delay = delayMs / 1000f;
                xTween2.Delay = delayMs / 1000f;
            }
            YTween.Delay = (milliseconds / 2 + delayMs) / 1000f;

            var tweens = new[] { XTween, xTween2, YTween };
            return PausableTween.BeginMultipleAndWait(tweens);
        }

        /// <summary>
        /// MoveTo, SlideTo, AccelerateTo and BounceTo differ only in their ease type:
        /// caller-chosen, QuadOut, QuadIn and CubicOut.
        /// </summary>
        public WaitEvent MoveTo(Point point, float milliseconds, EaseType easeType = EaseType.Linear, int delayMs = 0)
        {
            return PausableTween.BeginMultipleAndWait(CreateMoveTween(point, milliseconds, easeType, delayMs));
        }

        public WaitEvent SlideTo(Point point, float milliseconds, int delayMs = 0)
        {
            return PausableTween.BeginMultipleAndWait(CreateMoveTween(point, milliseconds, EaseType.QuadOut, delayMs));
        }

        public WaitEvent AccelerateTo(Point point, float milliseconds, int delayMs = 0)
        {
            return PausableTween.BeginMultipleAndWait(CreateMoveTween(point, milliseconds, EaseType.QuadIn, delayMs));
        }

        public WaitEvent BounceTo(Point point, float milliseconds, int delayMs = 0)
        {
            return PausableTween.BeginMultipleAndWait(CreateMoveTween(point, milliseconds, EaseType.CubicOut, delayMs));
        }

        /// <summary>
        /// Stops by name, so it also stops ArcTo's rise tween, which is named movey too.
        /// </summary>
        public void StopMovement()
        {
            SpriteController.StopTweenByName("movex", true);
            SpriteController.StopTweenByName("movey", true);
        }

        public void StopFading()
        {
            SpriteController.StopTweenByName("fade", true);
        }

        public void StopAllTweens(bool includeChildren = true)
        {
            SpriteController.StopTween(includeChildren);
        }

        /// <summary>
        /// True while a move tween started by MoveTo, SlideTo, AccelerateTo or BounceTo runs.
        /// </summary>
        public bool IsMoveTweening()
        {
            return (XTween != null && !XTween.IsCompleted) || (YTween != null && !YTween.IsCompleted);
        }

        /// <summary>
        /// True while any tween runs on the sprite; move, fade and resize tweens are all value
        /// tweens.
        /// </summary>
        public bool IsValueTweening()
        {
            return SpriteController.IsTweening("valuefloat");
        }

        /// <summary>
        /// Applies the layer to the whole subtree.
        /// </summary>
        public void SetLayer(int layer)
        {
            SpriteController.SetLayer(layer);
            foreach (var sprite in Children)
            {
                sprite.SetLayer(layer);
            }
        }

        /// <summary>
        /// The fade starts from the current Opacity. The delay is set for any non-negative value,
        /// so the default 0 also overwrites it; a negative value leaves the tween's own default.
        /// </summary>
        private OpacityTween CreateOpacityTween(float milliseconds, double endOpacity, int delayMs)
        {
            CleanupOpacityTween();
            var tween = TweenFactory.CreateOpacityTween(SpriteController, newValue => Opacity = (float)newValue, "fade", milliseconds / 1000, Opacity, endOpacity);
            if (delayMs >= 0)
                tween.Delay = delayMs / 1000f;

            return tween;
        }

        public WaitEvent FadeTo(float milliseconds, float opacity, int delayMs = 0)
        {
            OpacityTween = CreateOpacityTween(milliseconds, opacity, delayMs);
            OpacityTween.EaseType = EaseType.Linear;
            return OpacityTween.BeginAndWait();
        }

        public WaitEvent FadeIn(float milliseconds, int delayMs = 0)
        {
            // A fade in shows a hidden sprite: activities create sprites hidden and only fade them in.
            Visible = true;
            return FadeTo(milliseconds, 1, delayMs);
        }

        public WaitEvent FadeOut(float milliseconds, int delayMs = 0)
        {
            return FadeTo(milliseconds, 0, delayMs);
        }

        /// <summary>
        /// Each child is scaled by the same ratio applied to its current size; for example, a
        /// parent going from width 200 to 100 takes a 50-wide child to 25. The children's tweens
        /// start before this sprite's tween.
        /// </summary>
        public WaitEvent ResizeTo(double width, double height, int milliseconds, EaseType easeType = EaseType.QuadOut, int delayMs = 0, bool resizeChildren = true)
        {
            foreach (var child in resizeChildren ? Children : new List<ISprite>())
            {
                child.ResizeTo(child.Width * (width / Width), child.Height * (height / Height), milliseconds, easeType, delayMs);
            }

            return ResizeToImpl(width, height, milliseconds, easeType, delayMs);
        }

        /// <summary>
        /// Unlike the width/height overload, children are scaled from their natural size rather
        /// than their current size.
        /// </summary>
        public WaitEvent ResizeTo(double scaleFactor, int milliseconds, EaseType easeType = EaseType.QuadOut, int delayMs = 0, bool resizeChildren = true)
        {
            foreach (var child in resizeChildren ? Children : new List<ISprite>())
            {
                child.ResizeTo(child.NaturalWidth * scaleFactor, child.NaturalHeight * scaleFactor, milliseconds, easeType, delayMs);
            }

            return ResizeToImpl(NaturalWidth * scaleFactor, NaturalHeight * scaleFactor, milliseconds, easeType, delayMs);
        }

        /// <summary>
        /// The reg point is centred only while IsResized is false. Any earlier resize sets it to
        /// true, so later calls keep the current reg point. Children are always resized around
        /// their own centres.
        /// </summary>
        public virtual WaitEvent ResizeToAroundCenter(double width, double height, float milliseconds, EaseType easeType = EaseType.QuadOut, int delayMs = 0)
        {
            if (!IsResized)
            {
                var oldReg = RegPoint;
                RegPoint = new Point(Width / 2, Height / 2);
                // Moves Location by the same amount the reg point moved, so the sprite stays in
                // place while it grows or shrinks around its centre.
                Location = Location.Add(RegPoint.Subtract(oldReg));
            }
            foreach (var child in Children)
            {
                child.ResizeToAroundCenter(child.Width * (width / Width), child.Height * (height / Height), milliseconds, easeType, delayMs);
            }

            return ResizeToImpl(width, height, milliseconds, easeType, delayMs);
        }

        /// <summary>
        /// IsResized is set before the tweens exist. The width tween is started without waiting and
        /// the height tween is awaited. Both share the same duration and delay, so they finish
        /// together.
        /// </summary>
        private WaitEvent ResizeToImpl(double width, double height, float milliseconds, EaseType easeType, int delayMs)
        {
            IsResized = true;

            CleanupResizeTweens();
            WidthTween = TweenFactory.CreateResizeTween(SpriteController, newValue => Width = (float)newValue, milliseconds / 1000, Width, width, easeType, true);
            HeightTween = TweenFactory.CreateResizeTween(SpriteController, newValue => Height = (float)newValue, milliseconds / 1000, Height, height, easeType, true);

            if (delayMs > 0)
            {
                WidthTween.Delay = delayMs / 1000f;
                HeightTween.Delay = delayMs / 1000f;
            }

            WidthTween.Begin();
            return HeightTween.BeginAndWait();
        }

        /// <summary>
        /// Reuses a move tween named rotate, which writes through Rotate with stacking off, so each
        /// step sets an absolute angle. It starts from the current Rotation, and its delay is
        /// always assigned.
        /// </summary>
        protected virtual MoveTween CreateRotationTween(int rotation, float milliseconds, Point pivot, EaseType easeType = EaseType.Linear, int delayMS = 0, Axis axis = Axis.Z)
        {
            var tween = TweenFactory.CreateMoveTween(SpriteController, newRotation => Rotate((float)newRotation, pivot, false, axis), "rotate", Rotation, rotation, milliseconds / 1000, ParentSprite != null, true, easeType);
            tween.Delay = delayMS / 1000f;
            return tween;
        }

        public WaitEvent RotateTo(int rotation, float milliseconds, EaseType easeType = EaseType.Linear, int delayMs = 0, Axis axis = Axis.Z)
        {
            return RotateToAroundPoint(rotation, milliseconds, new Point(0, 0), easeType, delayMs, axis);
        }

        public WaitEvent RotateToAroundPoint(int rotation, float milliseconds, Point pivot, EaseType easeType = EaseType.Linear, int delayMs = 0, Axis axis = Axis.Z)
        {
            var tween = CreateRotationTween(rotation, milliseconds, pivot, easeType, delayMs, axis);
            return tween.BeginAndWait();
        }

        /// <summary>
        /// Negative sizes are logged but still applied. With maintainAspectRatio, the requested
        /// dimension that is too large for the natural ratio is shrunk. Example: natural 200x100
        /// (ratio 2) and a request of 100x100 give a height of 100 / 2 = 50, so the result is
        /// 100x50.
        /// </summary>
        public virtual void Resize(double newWidth, double newHeight, bool maintainAspectRatio, bool resizeChildren = true, bool repositionChildren = false)
        {
            if (newWidth < 0 || newHeight < 0)
                Logger.WarnFormat("Resize called with negative size(s). Width: {0}, Height: {1}", newWidth, newHeight);

            if (maintainAspectRatio)
            {
                var naturalAspectRatio = (double)NaturalWidth / NaturalHeight;
                var suggestedAspectRatio = newWidth / newHeight;
                if (naturalAspectRatio > suggestedAspectRatio)
                    newHeight = newWidth / naturalAspectRatio;
                else if (naturalAspectRatio < suggestedAspectRatio)
                    newWidth = newHeight * naturalAspectRatio;
            }

            // Factors use the size before Width and Height are reassigned below, so this order
            // matters.
            if (resizeChildren && Children != null && Children.Count > 0)
            {
                var xFactor = newWidth / Width;
                var yFactor = newHeight / Height;

                foreach (var child in Children)
                {
                    child.Resize(child.Width * xFactor, child.Height * yFactor, maintainAspectRatio);
                    // Repositioning keeps each child at the same place relative to the new size.
                    if (repositionChildren)
                    {
                        child.Location = new Point(child.X * xFactor, child.Y * yFactor);
                    }
                }
            }

            Width = newWidth;
            Height = newHeight;
            IsResized = true;
        }

        public virtual void Resize(double newWidth, double newHeight)
        {
            Resize(newWidth, newHeight, false);
        }

        /// <summary>
        /// Both dimensions come from the natural size, so the natural aspect ratio is kept without
        /// the aspect check.
        /// </summary>
        public void Resize(double scaleFactor, bool resizeChildren = true)
        {
            Resize(NaturalWidth * scaleFactor, NaturalHeight * scaleFactor, false, resizeChildren);
        }

        /// <summary>
        /// Tests against ScreenRect, which includes ancestor offsets but not the reg point.
        /// </summary>
        public virtual bool HitTest(Point point)
        {
            return ScreenRect.Contains(point);
        }
        public bool IsCollidingWith(Rect rect)
        {
            return ScreenRect.IntersectsWith(rect);
        }

        public bool IsCollidingWith(ISprite targetSprite)
        {
            var targetRect = targetSprite.ScreenRect;

            return IsCollidingWith(targetRect);
        }

        public bool IsFlippedHorizontally { get; protected set; }

        public virtual void FlipHorizontally()
        {
            SpriteController.FlipHorizontally();
            IsFlippedHorizontally = !IsFlippedHorizontally;
        }

        /// <summary>
        /// Sets an absolute rotation about the reg point; Rotate then overwrites _rotation with the
        /// controller's reported value.
        /// </summary>
        public double Rotation
        {
            get { return _rotation; }
            set
            {
                _rotation = value;
                Rotate(_rotation, false);
            }
        }

        public virtual void Rotate(double angle, bool stackRotation = true, Axis axis = Axis.Z)
        {
            Rotate(angle, new Point(0, 0), stackRotation, axis);
        }

        public virtual void Rotate(double angle, Point point, bool stackRotation = true, Axis axis = Axis.Z)
        {
            // Axis X maps to Unity's right vector, Y to up, and Z or any other value to forward.
            UnityEngine.Vector3 axisVec;
            switch (axis)
            {
                case Axis.X:
                    axisVec = UnityEngine.Vector3.right;
                    break;
                case Axis.Y:
                    axisVec = UnityEngine.Vector3.up;
                    break;
                default:
                    axisVec = UnityEngine.Vector3.forward;
                    break;
            }

            // We can't rotate sprites as-is, because they have their center at 0,0
            // We need to rotate them relative to their regpoint, so translate the regpoint to the sprite's center

            var regPoint = new UnityEngine.Vector3((float)(ScreenX + RegPoint.X + point.X), (float)(ScreenY + RegPoint.Y + point.Y), SpriteController.Center.z);

            // Rotate the center point so it's in the right place in screen space
            SpriteController.RotateAround(regPoint, axisVec, (float)-angle, stackRotation);
            // The cache is read back from the controller, so after a stacked rotation Rotation
            // reports the controller's total. The angle passed to RotateAround is the negated
            // input.
            _rotation = SpriteController.Rotation;
        }
    }
}
