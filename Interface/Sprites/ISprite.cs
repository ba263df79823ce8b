/*
 * The shared contract for every sprite here: a parent and child tree, screen position and size,
 * press and scroll events with public Fire methods that raise them, enable and disable, hit and
 * collision tests, instant resizes and rotations, and tweened moves, fades, resizes and rotations
 * that each return a WaitEvent to wait on. The using aliases fix Color, Point and Rect to one
 * namespace, so a type of the same name from another import cannot be picked instead.
 */
using System;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Primitives;
using Color = QuaviTix.Color;
using Point = QuaviTix.Point;
using Rect = QuaviTix.Rect;

namespace Imagine.Interface.Sprites
{
    public interface ISprite : IDisposable, IVisibleComponent
    {
        event EventHandler Disposed;
        event EventHandler<Interface.Manager.PressEventArgs> DoubleTapped;
        event EventHandler FadeCompleted;
        event EventHandler MoveCompleted;
        event EventHandler<Interface.Manager.PressEventArgs> PressBegan;
        event EventHandler<Interface.Manager.PressEventArgs> PressEnded;
        event EventHandler<Interface.Manager.PressEventArgs> PressMoved;
        event EventHandler<Interface.Manager.PressEventArgs> Pressed;
        event EventHandler ResizeCompleted;
        event EventHandler<ScrollWheelEventArgs> ScrollWheelMoved;
        System.Collections.Generic.List<ISprite> Children { get; }
        IDragging Dragging { get; }
        bool ElementVisible { get; set; }
        /// <summary>
        /// new hides IVisibleComponent's get-only Height with a settable one, so an
        /// IVisibleComponent reference reaches only the getter, and one public get/set property in
        /// a class implements both. Width below works the same way.
        /// </summary>
        new double Height { get; set; }
        bool IsClickable { get; }
        bool IsDisposed { get; }
        bool IsEnabled { get; }
        bool IsFlippedHorizontally { get; }
        bool IsJiggable { get; set; }
        bool IsResized { get; }
        bool LostFocus { get; set; }
        string MediaName { get; }
        int NaturalHeight { get; }
        int NaturalWidth { get; }
        double OffsetFromParentsX { get; }
        double OffsetFromParentsY { get; }
        double Opacity { get; set; }
        ISprite ParentSprite { get; }
        bool PassthroughEvents { get; set; }
        Point RegPoint { get; set; }
        double Rotation { get; set; }
        Point ScreenLocation { get; }
        Rect ScreenRect { get; }
        double ScreenX { get; }
        double ScreenY { get; }
        ISpriteController SpriteController { get; set; }
        /// <summary>
        /// Values are stored as object, so readers must cast them back to the type that was stored.
        /// </summary>
        System.Collections.Generic.Dictionary<string, object> Vars { get; set; }
        bool WasPressInsideCurrentSprite { get; set; }
        new double Width { get; set; }
        WaitEvent AccelerateTo(Point point, float milliseconds, int delayMs = 0);
        void AddChild(ISprite sprite);
        WaitEvent ArcTo(Point endPoint, Point apex, float milliseconds, int delayMs = 0);
        WaitEvent BounceTo(Point point, float milliseconds, int delayMs = 0);
        void CenterRegPoint(bool keepSpriteInPlace = false, bool centerChildren = true, bool ignoreTextSprites = false);
        void ChangeParentTo(ISprite parentSprite, bool forceImmediateSpriteReorder = false);
        void Disable();
        void Enable();
        /// <summary>
        /// FadeIn and FadeOut need no arguments, with milliseconds defaulting to 500. FadeTo puts
        /// milliseconds before opacity and defaults neither, so FadeTo(300, 0.5f) means a duration
        /// of 300 and an opacity of 0.5.
        /// </summary>
        WaitEvent FadeIn(float milliseconds = 500, int delayMs = 0);
        WaitEvent FadeOut(float milliseconds = 500, int delayMs = 0);
        WaitEvent FadeTo(float milliseconds, float opacity, int delayMs = 0);
        /// <summary>
        /// These let input handling outside the sprite raise its events, passing whatever sender
        /// and arguments it chooses.
        /// </summary>
        void FireDoubleTapped(object sender, Interface.Manager.PressEventArgs e);
        void FirePressBegan(object sender, Interface.Manager.PressEventArgs e);
        void FirePressEnded(object sender, Interface.Manager.PressEventArgs e);
        void FirePressMoved(object sender, Interface.Manager.PressEventArgs e);
        void FirePressed(object sender, Interface.Manager.PressEventArgs e);
        void FireScrollWheelMoved(object sender, ScrollWheelEventArgs e);
        void FlipHorizontally();
        Color GetColor();
        void HideOrShowChildWithParent(bool visible);
        bool HitTest(Point point);
        bool IsCollidingWith(ISprite targetSprite);
        bool IsCollidingWith(Rect rect);
        /// <summary>
        /// MoveTo(p) is the same call as MoveTo(p, 500, EaseType.Linear, 0).
        /// </summary>
        WaitEvent MoveTo(Point point, float milliseconds = 500, EaseType easeType = EaseType.Linear, int delayMs = 0);
        void RemoveChild(ISprite sprite);
        void Resize(double newWidth, double newHeight);
        /// <summary>
        /// Resize(w, h) binds to the two-parameter overload, so this one runs only when
        /// maintainAspectRatio is passed.
        /// </summary>
        void Resize(double newWidth, double newHeight, bool maintainAspectRatio, bool resizeChildren = true, bool repositionChildren = false);
        /// <summary>
        /// A lone double is a scale factor, so Resize(2.0) and Resize(2.0, false) land here.
        /// Resize(2.0, 3) goes to the width and height overload, because 3 is not a bool.
        /// </summary>
        void Resize(double scaleFactor, bool resizeChildren = true);
        /// <summary>
        /// ResizeTo defaults to QuadOut easing and takes int milliseconds. ResizeToAroundCenter
        /// instead defaults to QuarticOut with float milliseconds, and MoveTo defaults to Linear.
        /// </summary>
        WaitEvent ResizeTo(double scaleFactor, int milliseconds, EaseType easeType = EaseType.QuadOut, int delayMs = 0, bool resizeChildren = true);
        WaitEvent ResizeTo(double width, double height, int milliseconds, EaseType easeType = EaseType.QuadOut, int delayMs = 0, bool resizeChildren = true);
        WaitEvent ResizeToAroundCenter(double width, double height, float milliseconds, EaseType easeType = EaseType.QuarticOut, int delayMs = 0);
        void Rotate(double angle, Point point, bool stackRotation = true, Axis axis = Axis.Z);
        void Rotate(double angle, bool stackRotation = true, Axis axis = Axis.Z);
        WaitEvent RotateToAroundPoint(int rotation, float milliseconds, Point pivot, EaseType easeType = EaseType.Linear, int delayMs = 0, Axis axis = Axis.Z);
        void SetColor(Color color);
        void SetLayer(int layer);
        WaitEvent SlideTo(Point point, float milliseconds = 500, int delayMs = 0);
        void StopAllTweens(bool includeChildren = true);
        bool IsMoveTweening();
        bool IsValueTweening();
        void StopFading();
        void StopMovement();
    }
}
