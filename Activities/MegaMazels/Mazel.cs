/*
 * Mazel puts a maze character on top of an existing button sprite. Position, size, opacity,
 * highlight, events and most movement go through to that sprite. The constructor hangs the shadow
 * under the button. Enable, Disable and DisableAndGray switch input and the gray look.
 * RandomizeColor tints the wrapped sprite's three state images. Animate starts a repeating timer
 * that flips those images to change the face, Twirl runs a particle effect, and Dispose releases
 * what the constructor and Animate stored. The button sprite and the shadow must both be non-null
 * when constructing, because the constructor dereferences both.
 */
using System;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.MegaMazels
{
	/// <summary>
	/// Wraps a button sprite for the maze, forwarding most sprite members to it and adding a
	/// shadow, a sound, color changes and a face animation. Members that throw
	/// NotSupportedException are not available here, and the auto-properties that do not forward
	/// keep their own values apart from the wrapped sprite.
	/// </summary>
	public class Mazel : IButtonSprite
	{
		/// <summary>
		/// Only Animate assigns this field, and Dispose disposes it when set.
		/// </summary>
		private IActivityTimer _timer;
		/// <summary>
		/// Starts as Normal, the enum's default value. Only the timer callback in Animate changes
		/// it.
		/// </summary>
		private MazelStates _state;
		/// <summary>
		/// Only Twirl assigns this field, and StopTwirl stops and disposes it.
		/// </summary>
		private IParticleSystem _twirl;
		/// <summary>
		/// The constructor reparents and positions the shadow. Assigning a new Shadow afterwards
		/// does neither, but Dispose still disposes whatever is stored here.
		/// </summary>
		public IGraphic Shadow { get; set; }
		public IAudio Audio { get; private set; }
		/// <summary>
		/// Almost every forwarding member dereferences this without a check, so they fail if it is
		/// null. Only Dispose skips a null button.
		/// </summary>
		public IButtonSprite ButtonSprite { get; set; }
		/// <summary>
		/// Only stored here; nothing in this class moves the sprite to this point.
		/// </summary>
		public Point StartLocation { get; set; }
		public bool WasPressed { get; set; }

		public int ZIndex
		{
			get { return ButtonSprite.ZIndex; }
			set { ButtonSprite.ZIndex = value; }
		}

		public Point Location
		{
			get { return ButtonSprite.Location; }
			set { ButtonSprite.Location = value; }
		}

		/// <summary>
		/// Both are the Mazel's own values. Setting them does not show or hide the wrapped sprite.
		/// </summary>
		public bool Visible { get; set; }
		public bool ElementVisible { get; set; }
		public IEffect HighlightEffect
		{
			get { return ButtonSprite.HighlightEffect; }
			set { ButtonSprite.HighlightEffect = value; }
		}

		/// <summary>
		/// Neither property is changed by _Highlight, _Unhighlight or the flash manager calls,
		/// which act on the wrapped sprite.
		/// </summary>
		public bool IsHighlighted { get; set; }
		public bool IsFlashing { get; set; }
		public void _Highlight()
		{
			ButtonSprite._Highlight();
		}

		public void _Unhighlight()
		{
			ButtonSprite._Unhighlight();
		}

		public void AddToFlashManager()
		{
			ButtonSprite.AddToFlashManager();
		}

		public void RemoveFromFlashManager()
		{
			ButtonSprite.RemoveFromFlashManager();
		}

		public IGraphic ButtonNormal
		{
			get { return ButtonSprite.ButtonNormal; }
			set { ButtonSprite.ButtonNormal = value; }
		}

		/// <summary>
		/// These two are the Mazel's own values, while ButtonNormal goes to the wrapped sprite.
		/// RandomizeColor and Animate use the wrapped sprite's highlight and depressed images, not
		/// these.
		/// </summary>
		public IGraphic ButtonHighlight { get; set; }
		public IGraphic ButtonDepressed { get; set; }
		public void ShowNormal()
		{
			ButtonSprite.ShowNormal();
		}

		public void ShowHighlight()
		{
			ButtonSprite.ShowHighlight();
		}

		public void ShowDepressed()
		{
			ButtonSprite.ShowDepressed();
		}

		public ISprite GraySprite { get; set; }
		public double Y
		{
			get { return ButtonSprite.Y; }
			set { ButtonSprite.Y = value; }
		}

		public double Opacity
		{
			get { return ButtonSprite.Opacity; }
			set { ButtonSprite.Opacity = value; }
		}

		public ISpriteController SpriteController { get; set; }

		public double Width
		{
			get { return ButtonSprite.Width; }
			set { ButtonSprite.Width = value; }
		}

		public double Height
		{
			get { return ButtonSprite.Height; }
			set { ButtonSprite.Height = value; }
		}

		public bool LostFocus { get; set; }

		public IDragging Dragging
		{
			get { return ButtonSprite.Dragging; }
		}

		/// <summary>
		/// Rotate and RotateToAroundPoint turn the wrapped sprite, so this value does not follow
		/// them.
		/// </summary>
		public double Rotation { get; set; }
		public void Rotate(double angle, bool stackRotation = true, Axis axis = Axis.Z)
		{
			ButtonSprite.Rotate(angle, stackRotation, axis);
		}

		public void Rotate(double angle, Point point, bool stackRotation = true, Axis axis = Axis.Z)
		{
			ButtonSprite.Rotate(angle, point, stackRotation, axis);
		}

		public WaitEvent RotateToAroundPoint(int rotation, float milliseconds, Point pivot, 
			EaseType easeType = EaseType.Linear, int delayMs = 0, Axis axis = Axis.Z)
		{
			return ButtonSprite.RotateToAroundPoint(rotation, milliseconds, pivot, easeType, delayMs, axis);
		}

		public void CenterRegPoint(bool keepSpriteInPlace = false, bool centerChildren = true, bool ignoreTextSprites = false)
		{
			ButtonSprite.CenterRegPoint(keepSpriteInPlace, centerChildren, ignoreTextSprites);
		}

		public void HideOrShowChildWithParent(bool visible)
		{
			ButtonSprite.HideOrShowChildWithParent(visible);
		}

		public void AddChild(ISprite sprite)
		{
			ButtonSprite.AddChild(sprite);
		}

		public void RemoveChild(ISprite sprite)
		{
			ButtonSprite.RemoveChild(sprite);
		}

		/// <summary>
		/// AddChild and RemoveChild act on the wrapped sprite's child list. This list is not
		/// updated by them.
		/// </summary>
		public System.Collections.Generic.List<ISprite> Children { get; private set; }
		public bool IsClickable { get; private set; }
		public WaitEvent ResizeTo(double width, double height, int milliseconds, 
			EaseType easeType = EaseType.QuarticOut, int delayMs = 0, bool resizeChildren = true)
		{
			return ButtonSprite.ResizeTo(width, height, milliseconds, easeType, delayMs, resizeChildren);
		}

		public WaitEvent ResizeTo(double scaleFactor, int milliseconds, 
			EaseType easeType = EaseType.QuarticOut, int delayMs = 0, bool resizeChildren = true)
		{
			return ButtonSprite.ResizeTo(scaleFactor, milliseconds, easeType, delayMs, resizeChildren);
		}

		public WaitEvent ResizeToAroundCenter(double width, double height, float milliseconds, 
			EaseType easeType = EaseType.QuarticOut, int delayMs = 0)
		{
			throw new NotSupportedException();
		}

		public void Resize(double scaleFactor, bool resizeChildren = true)
		{
			throw new NotSupportedException();
		}

		public void Resize(double newWidth, double newHeight, bool maintainAspectRatio, 
			bool resizeChildren = true, bool repositionChildren = false)
		{
			throw new NotSupportedException();
		}

		public void Resize(double newWidth, double newHeight)
		{
			throw new NotSupportedException();
		}
		public bool HitTest(Point point)
		{
			throw new NotSupportedException();
		}

		public Color GetColor()
		{
			throw new NotSupportedException();
		}

		public void SetColor(Color color)
		{
			throw new NotSupportedException();
		}

		public ISprite ParentSprite { get; private set; }
		/// <summary>
		/// The screen rectangle comes live from the wrapped sprite. ScreenX, ScreenY and
		/// ScreenLocation below are separate values that this class never sets.
		/// </summary>
		public Rect ScreenRect
		{
			get { return ButtonSprite.ScreenRect; }
		}

		public double ScreenX { get; private set; }
		public double ScreenY { get; private set; }
		public Point ScreenLocation { get; private set; }
		/// <summary>
		/// Event subscriptions go straight to the wrapped sprite, so handlers are raised by it, not
		/// by this object.
		/// </summary>
		public event EventHandler<Interface.Manager.PressEventArgs> DoubleTapped
		{
			add { ButtonSprite.DoubleTapped += value; }
			remove { ButtonSprite.DoubleTapped -= value; }
		}

		public event EventHandler<Interface.Manager.PressEventArgs> Pressed
		{
			add { ButtonSprite.Pressed += value; }
			remove { ButtonSprite.Pressed -= value; }
		}

		public event EventHandler<ScrollWheelEventArgs> ScrollWheelMoved
		{
			add { ButtonSprite.ScrollWheelMoved += value; }
			remove { ButtonSprite.ScrollWheelMoved -= value; }
		}

		public event EventHandler FadeCompleted
		{
			add { ButtonSprite.FadeCompleted += value; }
			remove { ButtonSprite.FadeCompleted -= value; }
		}

		public event EventHandler ResizeCompleted
		{
			add { ButtonSprite.ResizeCompleted += value; }
			remove { ButtonSprite.ResizeCompleted -= value; }
		}

		public event EventHandler Disposed
		{
			add { ButtonSprite.Disposed += value; }
			remove { ButtonSprite.Disposed -= value; }
		}

		public event EventHandler<Interface.Manager.PressEventArgs> PressBegan
		{
			add { ButtonSprite.PressBegan += value; }
			remove { ButtonSprite.PressBegan -= value; }
		}

		public event EventHandler<Interface.Manager.PressEventArgs> PressMoved
		{
			add { ButtonSprite.PressMoved += value; }
			remove { ButtonSprite.PressMoved -= value; }
		}

		public event EventHandler<Interface.Manager.PressEventArgs> PressEnded
		{
			add { ButtonSprite.PressEnded += value; }
			remove { ButtonSprite.PressEnded -= value; }
		}

		public event EventHandler MoveCompleted
		{
			add { ButtonSprite.MoveCompleted += value; }
			remove { ButtonSprite.MoveCompleted -= value; }
		}

		public void FirePressBegan(object sender, Interface.Manager.PressEventArgs e)
		{
			ButtonSprite.FirePressBegan(sender, e);
		}

		public void FirePressEnded(object sender, Interface.Manager.PressEventArgs e)
		{
			ButtonSprite.FirePressEnded(sender, e);
		}

		public void FireDoubleTapped(object sender, Interface.Manager.PressEventArgs e)
		{
			ButtonSprite.FireDoubleTapped(sender, e);
		}

		public void FirePressMoved(object sender, Interface.Manager.PressEventArgs e)
		{
			ButtonSprite.FirePressMoved(sender, e);
		}

		public void FirePressed(object sender, Interface.Manager.PressEventArgs e)
		{
			ButtonSprite.FirePressed(sender, e);
		}

		public void FireScrollWheelMoved(object sender, ScrollWheelEventArgs e)
		{
			ButtonSprite.FireScrollWheelMoved(sender, e);
		}

		public double X
		{
			get { return ButtonSprite.X; }
			set { ButtonSprite.X = value; }
		}
		public Point RegPoint
		{
			get { return ButtonSprite.RegPoint; }
			set { ButtonSprite.RegPoint = value; }
		}

		public int NaturalWidth { get; private set; }
		public int NaturalHeight { get; private set; }
		public string MediaName { get; private set; }
		public System.Collections.Generic.Dictionary<string, object> Vars { get; set; }
		/// <summary>
		/// Enable, Disable and DisableAndGray act on the wrapped sprite and leave this value
		/// unchanged.
		/// </summary>
		public bool IsEnabled { get; private set; }
		public bool WasPressInsideCurrentSprite { get; set; }
		public void ChangeParentTo(ISprite parentSprite, bool forceImmediateSpriteReorder = false)
		{
			ButtonSprite.ChangeParentTo(parentSprite, forceImmediateSpriteReorder);
		}

		/// <summary>
		/// The shadow is reparented to the button so it moves with it; a ZIndex of -1 keeps it
		/// behind the button, and its offset reg point places it relative to the button origin.
		/// </summary>
		public Mazel(IButtonSprite buttonSprite, IGraphic shadow, IAudio audio, Point startLocation)
		{
			ButtonSprite = buttonSprite;
			Shadow = shadow;
			Audio = audio;
			StartLocation = startLocation;
			// The shadow becomes a child of the button before its reg point and location are set,
			// so those values apply under the button.
			Shadow.ChangeParentTo(ButtonSprite);
			Shadow.RegPoint = new Point(17, -81);
			Shadow.Location = new Point(0, 0);
			Shadow.ZIndex = -1;
		}

		/// <summary>
		/// Disable and gray out the Mazel.
		/// </summary>
		public void DisableAndGray()
		{
			// Dragging stays as it was. Only Enable touches ButtonSprite.Dragging.
			ButtonSprite.Disable();

            ButtonSprite.Gray();
		}

		/// <summary>
		/// Enable and ungray the Mazel.
		/// </summary>
		public void Enable()
		{
			// Dragging is switched on first. The sprite is ungrayed only when it is currently
			// grayed, so Enable also works after a plain Disable.
			ButtonSprite.Dragging.IsEnabled = true;

			if (ButtonSprite.IsGrayed)
			{
                ButtonSprite.Ungray();
			}

			ButtonSprite.Enable();
		}

		/// <summary>
		/// Disable the Mazel.
		/// </summary>
		public void Disable()
		{
			// Unlike DisableAndGray, the look stays as it is. Dragging is also left on if Enable
			// turned it on.
			ButtonSprite.Disable();
		}

		public bool IsFlippedHorizontally { get; private set; }
		public void FlipHorizontally()
		{
			throw new NotSupportedException();
		}

		public bool IsResized { get; private set; }
		public bool IsJiggable { get; set; }

		/// <summary>
		/// Randomizes the color of the images in the Mazel.
		/// </summary>
		public void RandomizeColor(IRandomFactory randomFactory)
		{
			// One color is drawn and applied to all three state images, so the tint stays the same
			// when Animate swaps faces. For example, draws of 200, 40 and 90 give Color(200, 40,
			// 90) on the normal, depressed and highlight images.
			var color = new Color(randomFactory.Next(0, 255), randomFactory.Next(0, 255), randomFactory.Next(0, 255));
			ButtonSprite.ButtonNormal.SetColor(color);
			ButtonSprite.ButtonDepressed.SetColor(color);
			ButtonSprite.ButtonHighlight.SetColor(color);
		}

		private enum MazelStates
		{
			Normal,
			Smiling,
			Scared
		}

		/// <summary>
		/// A repeating timer with a random delay of 1000 to 3000 ms cycles the face Normal,
		/// Smiling, Scared and back. The depressed and highlight images serve as the smiling and
		/// scared faces. Calling this again replaces the stored timer without disposing the old
		/// one.
		/// </summary>
		public void Animate(IActivityTimerFactory timerFactory, IRandomFactory randomFactory)
		{
			// The delay is drawn once per call, so each Mazel keeps one rhythm while different
			// Mazels differ. For example, a draw of 1800 shows smiling at 1.8 s, scared at 3.6 s
			// and normal again at 5.4 s.
			_timer = timerFactory.Create(randomFactory.Next(1000,3000), (s, e) =>
			{
				// _state survives across Animate calls, so a second call continues the cycle from
				// the last face shown.
				switch (_state)
				{
					case MazelStates.Normal:
						_state = MazelStates.Smiling;
                        ButtonSprite.ShowDepressed();
						break;
					case MazelStates.Smiling:
						_state = MazelStates.Scared;
                        ButtonSprite.ShowHighlight();
						break;
					case MazelStates.Scared:
						_state = MazelStates.Normal;
                        ButtonSprite.ShowNormal();
						break;
				}
				
			}, true);
			// Nothing changes at start. The first face change comes after one full delay.
			_timer.Start();
		}

		/// <summary>
		/// The particle effect is centered on the button, e.g. a 100 by 60 button puts it at (50,
		/// 30), and drawn behind it.
		/// </summary>
		public void Twirl(IParticleSystem twirl)
		{
			// A second call replaces the stored effect without stopping the first, and StopTwirl
			// then reaches only the newest one.
			_twirl = twirl;
			_twirl.Location = new Point(ButtonSprite.Width/2, ButtonSprite.Height/2);
			_twirl.ZIndex = -1;
			_twirl.Play();
		}

		/// <summary>
		/// Does nothing if no twirl was started. The twirl field is kept after disposal.
		/// </summary>
		public void StopTwirl()
		{
			if (_twirl != null)
			{
				_twirl.Stop();
				_twirl.Dispose();
			}
		}

		/// <summary>
		/// Disposes the timer, button, sound and shadow, each skipped when null.
		/// </summary>
		public void Dispose()
		{
			// The twirl is not handled here. Call StopTwirl before Dispose to stop and release a
			// running effect.
			if (_timer != null) _timer.Dispose();
			if (ButtonSprite != null) ButtonSprite.Dispose();
			if (Audio != null) Audio.Dispose();
			if (Shadow != null) Shadow.Dispose();
		}

		/// <summary>
		/// MoveTo, FadeIn and FadeOut are the only movement and fade methods that forward. SlideTo,
		/// BounceTo and the rest throw.
		/// </summary>
		public WaitEvent MoveTo(Point point, float milliseconds, 
			EaseType easeType = EaseType.Linear, int delayMs = 0)
		{
			return ButtonSprite.MoveTo(point, milliseconds, easeType, delayMs);
		}

		public WaitEvent SlideTo(Point point, float milliseconds, int delayMs = 0)
		{
			throw new NotSupportedException();
		}

		public WaitEvent AccelerateTo(Point point, float milliseconds, int delayMs = 0)
		{
			throw new NotSupportedException();
		}

		public WaitEvent BounceTo(Point point, float milliseconds, int delayMs = 0)
		{
			throw new NotSupportedException();
		}

		public WaitEvent ArcTo(Point endPoint, Point apex, float milliseconds, int delayMs = 0)
		{
			throw new NotSupportedException();
		}

		public void StopMovement()
		{
			throw new NotSupportedException();
		}

		public void StopFading()
		{
			throw new NotSupportedException();
		}

		public WaitEvent FadeTo(float milliseconds, float opacity, int delayMs = 0)
		{
			throw new NotSupportedException();
		}

		public WaitEvent FadeIn(float milliseconds, int delayMs = 0)
		{
			return ButtonSprite.FadeIn(milliseconds, delayMs);
		}

		public WaitEvent FadeOut(float milliseconds, int delayMs = 0)
		{
			return ButtonSprite.FadeOut(milliseconds, delayMs);
		}

		/// <summary>
		/// Dispose does not set this, so it keeps its default value.
		/// </summary>
		public bool IsDisposed { get; private set; }
		public bool PassthroughEvents { get; set; }

		public double OffsetFromParentsX { get; private set; }
		public double OffsetFromParentsY { get; private set; }

		public bool IsCollidingWith(Rect rect)
		{
			throw new NotSupportedException();
		}

		public bool IsCollidingWith(ISprite targetSprite)
		{
			throw new NotSupportedException();
		}

		public void StopAllTweens(bool includeChildren = true)
		{
			throw new NotSupportedException();
		}

		public bool IsMoveTweening()
		{
			throw new NotSupportedException();
		}

		public bool IsValueTweening()
		{
			throw new NotSupportedException();
		}

		public void SetLayer(int layer)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Always resizes children too.
		/// </summary>
		public void Resize(float scale)
		{
			// Unlike the other Resize overloads, which throw, this one forwards and always passes
			// true to resize children.
			ButtonSprite.Resize(scale, true);
		}

		public void CenterRegPoint(bool keepSpriteInPlace)
		{
			// Children are always re-centered too, since true is passed as the second argument.
			ButtonSprite.CenterRegPoint(keepSpriteInPlace, true);
		}

		public bool IsDownloaded { get; private set; }

		public DownloadWaitEvent Download()
		{
			throw new NotSupportedException();
		}

		public IMediaElementLoader MediaElementLoader { get; private set; }

		public IEffect GrayEffect { get; set; }
		/// <summary>
		/// Enable checks ButtonSprite.IsGrayed, not this property, and DisableAndGray leaves this
		/// one unchanged.
		/// </summary>
		public bool IsGrayed { get; set; }
		public void _Gray()
		{
			throw new NotSupportedException();
		}

		public void _Ungray()
		{
			throw new NotSupportedException();
		}

	}
}
