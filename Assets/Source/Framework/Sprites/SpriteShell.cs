/*
 * Wraps an existing ISprite as a read-only view that exposes its state but cannot change it.
 * Property getters and query methods forward to the wrapped sprite. Setters discard their value,
 * mutating methods do nothing, and every animation method returns null. Parent, children,
 * controller, variables and dragging are all reported as null. As a result, the shell stands as a
 * root sprite, while the sprite it wraps keeps its own hierarchy and lifetime.
 */
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;

namespace Assets.Source.Framework.Sprites
{
	/// <summary>
	/// <para>A simple exoskeleton that handles most of the base functionality
	/// defined by the ISprite interface.</para>
	/// </summary>
	public class SpriteShell : IDisposable, ISprite, IVisibleComponent, ISpriteShell
	{
		/// <summary>
		/// These events are declared but never raised here, because every Fire method below is
		/// empty, so handlers attached to a shell are never called.
		/// </summary>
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
		/// <summary>
		/// This is set only by the constructor and is not checked for null, so a null sprite makes
		/// each forwarding member throw a NullReferenceException.
		/// </summary>
		private readonly ISprite _sprite;


		/// <summary>
		/// Initializes a new instance of the SpriteShell class.
		/// </summary>
		/// <param name="sprite"></param>
		public SpriteShell(ISprite sprite)
		{
			_sprite = sprite;
		}


		/// <summary>
		/// Width and Height are implemented explicitly because both IVisibleComponent and ISprite
		/// declare them, and only the ISprite versions carry a setter, which ignores its value.
		/// </summary>
		double IVisibleComponent.Width => _sprite.Width;
		double IVisibleComponent.Height => _sprite.Height;
		double ISprite.Width { get { return _sprite.Width; } set { } }
		double ISprite.Height { get { return _sprite.Height; } set { } }
		/// <summary>
		/// Disposing the shell leaves the wrapped sprite alive: IsDisposed keeps reporting the
		/// wrapped sprite's state and Disposed is never raised.
		/// </summary>
		public void Dispose() { }
		/// <summary>
		/// Assignments are dropped, so after setting X to 5 the next read still returns the wrapped
		/// sprite's X.
		/// </summary>
		public double X { get { return _sprite.X; } set { } }
		public double Y { get { return _sprite.Y; } set { } }
		public int ZIndex { get { return _sprite.ZIndex; } set { } }
		public Point Location { get { return _sprite.Location; } set { } }
		public bool Visible { get { return _sprite.Visible; } set { } }
		/// <summary>
		/// This is always null, even when the wrapped sprite has a parent, so GetHierarchicalDepth
		/// on a shell returns 1.
		/// </summary>
		public ISprite ParentSprite => null;
		public Rect ScreenRect => _sprite.ScreenRect;
		public double ScreenX => _sprite.ScreenX;
		public double ScreenY => _sprite.ScreenY;
		public Point ScreenLocation => _sprite.ScreenLocation;
		public double Opacity { get { return _sprite.Opacity; } set { } }
		public ISpriteController SpriteController { get { return null; } set { } }
		public bool ElementVisible { get { return _sprite.ElementVisible; } set { } }
		public Point RegPoint { get { return _sprite.RegPoint; } set { } }
		public int NaturalWidth => _sprite.NaturalWidth;
		public int NaturalHeight => _sprite.NaturalHeight;
		public string MediaName => _sprite.MediaName;
		/// <summary>
		/// Vars returns null rather than the wrapped sprite's variables, so code that indexes it
		/// will throw a NullReferenceException.
		/// </summary>
		public Dictionary<string, object> Vars { get { return null; } set { } }
		public bool IsEnabled => _sprite.IsEnabled;
		public bool WasPressInsideCurrentSprite { get { return _sprite.WasPressInsideCurrentSprite; } set { } }
		public bool LostFocus { get { return _sprite.LostFocus; } set { } }
		public IDragging Dragging => null;
		public double Rotation { get { return _sprite.Rotation; } set { } }
		/// <summary>
		/// Rotation calls change nothing, and Rotation keeps reading the wrapped sprite's angle.
		/// </summary>
		public void Rotate(double angle, bool stackRotation = true, Axis axis = Axis.Z) { }
		public void Rotate(double angle, Point point, bool stackRotation = true, Axis axis = Axis.Z) { }
		/// <summary>
		/// This returns null instead of a WaitEvent, so callers must check the result before
		/// waiting on it.
		/// </summary>
		public WaitEvent RotateToAroundPoint(int rotation, float milliseconds, Point pivot, EaseType easeType = EaseType.Simple, int delayMs = 0, Axis axis = Axis.Z) { return null; }


		/// <summary>
		/// Centers the sprites registration point.
		/// </summary>
		/// <param name="keepSpriteInPlace"></param>
		/// <param name="centerChildren"></param>
		/// <param name="ignoreTextSprites"></param>
		public void CenterRegPoint(bool keepSpriteInPlace = false, bool centerChildren = true, bool ignoreTextSprites = false) { }
		public void HideOrShowChildWithParent(bool visible) { }
		/// <summary>
		/// Adding or removing children has no effect, and Children stays null.
		/// </summary>
		public void AddChild(ISprite sprite) { }
		public void RemoveChild(ISprite sprite) { }
		public List<ISprite> Children => null;


		/// <summary>
		/// Returns a boolean indicating if this sprite is supposed to register
		/// pressed events.
		/// </summary>
		public bool IsClickable => _sprite.IsClickable;

		/// <summary>
		/// No resizing takes place, the returned WaitEvent is null, and ResizeCompleted never
		/// fires.
		/// </summary>
		public WaitEvent ResizeTo(double width, double height, int milliseconds, EaseType easeType = EaseType.Default, int delayMs = 0, bool resizeChildren = true) { return null; }
		public WaitEvent ResizeTo(double scaleFactor, int milliseconds, EaseType easeType = EaseType.Default, int delayMs = 0, bool resizeChildren = true) { return null; }
		public WaitEvent ResizeToAroundCenter(double width, double height, float milliseconds, EaseType easeType = EaseType.Default, int delayMs = 0) { return null; }
		public void Resize(double scaleFactor, bool resizeChildren = true) { }
		public void Resize(double newWidth, double newHeight, bool maintainAspectRatio, bool resizeChildren = true, bool repositionChildren = false) { }
		public void Resize(double newWidth, double newHeight) { }


		/// <summary>
		/// Returns whether the point touches the sprites surface.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public bool HitTest(Point point) { return _sprite.HitTest( point ); }


		/// <summary>
		/// Returns the color of the sprite.
		/// </summary>
		/// <returns></returns>
		public Color GetColor() { return _sprite.GetColor(); }
		/// <summary>
		/// SetColor does nothing, so GetColor keeps returning the wrapped sprite's color.
		/// </summary>
		public void SetColor(Color color) { }
		/// <summary>
		/// Enabling or disabling the shell changes nothing, and IsEnabled mirrors the wrapped
		/// sprite.
		/// </summary>
		public void Enable() { }
		public void Disable() { }
		public bool IsFlippedHorizontally => _sprite.IsFlippedHorizontally;
		public void FlipHorizontally() { }
		public bool IsResized => _sprite.IsResized;
		public bool IsJiggable { get { return _sprite.IsJiggable; } set { } }
		/// <summary>
		/// Reparenting is ignored, so ParentSprite stays null.
		/// </summary>
		public void ChangeParentTo(ISprite parentSprite, bool forceImmediateSpriteReorder = false) { }

		/// <summary>
		/// These methods are empty, so input routed to the shell reaches neither its events nor the
		/// wrapped sprite.
		/// </summary>
		public void FirePressBegan(object sender, PressEventArgs e) { }
		public void FirePressEnded(object sender, PressEventArgs e) { }
		public void FireDoubleTapped(object sender, PressEventArgs e) { }
		public void FirePressMoved(object sender, PressEventArgs e) { }
		public void FirePressed(object sender, PressEventArgs e) { }
		public void FireScrollWheelMoved(object sender, ScrollWheelEventArgs e) { }

		/// <summary>
		/// Each movement method returns null without moving anything, so MoveCompleted never fires.
		/// </summary>
		public WaitEvent MoveTo(Point point, float milliseconds, EaseType easeType = EaseType.Simple, int delayMs = 0) { return null; }
		public WaitEvent SlideTo(Point point, float milliseconds, int delayMs = 0) { return null; }
		public WaitEvent AccelerateTo(Point point, float milliseconds, int delayMs = 0) { return null; }
		public WaitEvent BounceTo(Point point, float milliseconds, int delayMs = 0) { return null; }
		public WaitEvent ArcTo(Point endPoint, Point apex, float milliseconds, int delayMs = 0) { return null; }
		public void StopMovement() { }
		public void StopFading() { }

		/// <summary>
		/// Each fade method returns null and leaves Opacity at the wrapped sprite's value, so
		/// FadeCompleted never fires.
		/// </summary>
		public WaitEvent FadeTo(float milliseconds, float opacity, int delayMs = 0) { return null; }
		public WaitEvent FadeIn(float milliseconds, int delayMs = 0) { return null; }
		public WaitEvent FadeOut(float milliseconds, int delayMs = 0) { return null; }
		public bool IsDisposed => _sprite.IsDisposed;
		public bool PassthroughEvents { get { return _sprite.PassthroughEvents; } set { } }
		public double OffsetFromParentsX => _sprite.OffsetFromParentsX;
		public double OffsetFromParentsY => _sprite.OffsetFromParentsY;
		/// <summary>
		/// Collision checks use the wrapped sprite's geometry, the same as HitTest and ScreenRect.
		/// </summary>
		public bool IsCollidingWith(Rect rect) { return _sprite.IsCollidingWith( rect ); }
		public bool IsCollidingWith(ISprite targetSprite) { return _sprite.IsCollidingWith( targetSprite ); }
		public void StopAllTweens(bool includeChildren = true) { }
		/// <summary>
		/// Both tween queries always return false because the shell starts no tweens, even while
		/// the wrapped sprite is animating.
		/// </summary>
		public bool IsMoveTweening() { return false; }
		public bool IsValueTweening() { return false; }
		public void SetLayer(int layer) { }
	}
}
