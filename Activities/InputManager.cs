/*
 * Turns raw input controller events into press, drag, double-tap and scroll events, raised both on
 * sprites and on this manager. Each handler first asks InputState whether the point should be
 * processed, then hit-tests the layout's sprites, and the manager's own event is raised before the
 * sprite events. The nested SpriteTracker holds the sprites a press began on across the began,
 * moved and ended events and is reset when the press ends. ScrollWheelFixer scales wheel deltas.
 * Handlers are attached in the constructor and detached in Dispose.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Uniject;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.Unity3D;
using QuaviTix.Extensions;
using QuaviTix;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Activities
{
    public class InputManager : IDisposable, IInputManager
    {
        private readonly IInputController _inputController;
        private readonly InputState _inputState;
        private readonly LayoutManager _layoutManager;
        private readonly SpriteTracker _spriteTracker;
        private readonly ScrollWheelFixer _scrollWheelFixer;

        public InputManager(IInputController inputController, InputState inputState, LayoutManager layoutManager)
        {
            _inputController = inputController;
            _inputState = inputState;
            _layoutManager = layoutManager;
            // The tracker keeps state for one press at a time, from began to ended, which is why
            // it lives as long as the manager.
            _spriteTracker = new SpriteTracker();
            _scrollWheelFixer = new ScrollWheelFixer();

            _inputController.InputBegan += InputControllerOnInputBegan;
            _inputController.InputMoved += InputControllerOnInputMoved;
            _inputController.InputEnded += InputControllerOnInputEnded;
            _inputController.MouseWheelMoved += InputControllerOnMouseWheelMoved;
        }

        public event EventHandler<PressEventArgs> PressBegan;
        public event EventHandler<PressEventArgs> PressMoved;
        public event EventHandler<PressEventArgs> DoubleTapped;
        public event EventHandler<PressEventArgs> PressEnded;

        private void InputControllerOnInputBegan(object sender, InputControllerEventArgs args)
        {
            if (!_inputState.ShouldInputEventsBeProcessed(args.InputPoint))
            {
                return;
            }

            var spritesUnderPoint = FindSpritesUnderPoint(args.InputPoint);
            
            var eventParams = CreatePressEventArgs(spritesUnderPoint, args);
            
            // The global PressBegan fires before any sprite hears the press, and both receive the
            // same args object.
            PressBegan.RaiseEvent(this, eventParams);
            
            FirePressBeganOnSprite(args, spritesUnderPoint, eventParams);
        }

        /// <summary>
        /// Does nothing when no clickable sprite is under the point, so a press that begins on
        /// empty space tracks nothing.
        /// </summary>
        private void FirePressBeganOnSprite(InputControllerEventArgs args, SpritesUnderPoint spritesUnderPoint, PressEventArgs pressEventArgs)
        {
            if (spritesUnderPoint.Any)
            {
                _spriteTracker.AddRange(spritesUnderPoint.AllSprites);
                _spriteTracker.FireSpriteEvents(EventType.PressBegan, pressEventArgs);
            }
        }

        private void InputControllerOnInputMoved(object sender, InputControllerEventArgs args)
        {
            if (!_inputState.ShouldInputEventsBeProcessed(args.InputPoint))
            {
                return;
            }

            // Dragged sprites are moved before hit testing, so the lookup below already sees them
            // at the new point.
            if (_spriteTracker.Any)
            {
                _spriteTracker.UpdateDraggableSpritePositions(args.InputPoint);
            }

            var spritesUnderPoint = FindSpritesUnderPoint(args.InputPoint);

            var eventParams = CreatePressEventArgs(spritesUnderPoint, args);

            // Focus changes may set PressLeft or PressEntered on these args before the global
            // PressMoved is raised with them.
            _spriteTracker.CheckForSpritesThatHaveLostFocus(eventParams);

            PressMoved.RaiseEvent(this, eventParams);

            // Lets a drag start partway through a move: if the press began over nothing and the
            // top sprite is now draggable, it is treated as pressed from here.
            if (_spriteTracker.Any == false && spritesUnderPoint.TopSprite != null && spritesUnderPoint.TopSprite.Dragging.IsEnabled == true)
            {
                FirePressBeganOnSprite(args, spritesUnderPoint, eventParams);
            }

            if (_spriteTracker.Any)
            {
                _spriteTracker.FireSpriteEvents(EventType.PressMoved, eventParams);
            }
        }

        private void InputControllerOnInputEnded(object sender, InputControllerEventArgs args)
        {
            if (!_inputState.ShouldInputEventsBeProcessed(args.InputPoint))
            {
                // When input is blocked at release, the tracked sprites are reset without any
                // ended event.
                _spriteTracker.Reset();
                return;
            }

            var spritesUnderPoint = FindSpritesUnderPoint(args.InputPoint);

            var press = CreatePressEventArgs(spritesUnderPoint, args);
            PressEnded.RaiseEvent(this, press);

            // Double taps are reported only on release, after PressEnded, both globally and to the
            // tracked sprites.
            if (args.InputWasDoubleTapped)
            {
                DoubleTapped.RaiseEvent(this, press);
            }

            if (_spriteTracker.Any)
            {
                _spriteTracker.FireSpriteEvents(EventType.PressEnded, press);
                
                if (args.InputWasDoubleTapped)
                {
                    _spriteTracker.FireSpriteEvents(EventType.DoubleTapped, press);
                }
            }

            // Every processed release ends the press: the tracked sprites lose their inside and
            // focus flags, and the list is dropped.
            _spriteTracker.Reset();
        }

        public void ResetInput()
        {
            _inputController.ResetInput();
        }

        private SpritesUnderPoint FindSpritesUnderPoint(Point inputPoint)
        {
            var spritesUnderPoint = new List<ISprite>();
            // Walks the layout list from last to first, so the returned array starts with the
            // last-listed sprite that was hit. Sprites that are not clickable are left out.
            for (int i = _layoutManager.Sprites.Count - 1; i >= 0; i--)
            {
                var sprite = _layoutManager.Sprites[i];

                if (sprite.IsClickable && sprite.HitTest(inputPoint))
                {
                    spritesUnderPoint.Add(sprite);
                }
            }
            return new SpritesUnderPoint(spritesUnderPoint.ToArray());
        }

        /// <summary>
        /// Uses the controller's current point rather than an event, and returns false whenever
        /// InputState blocks that point.
        /// </summary>
        public bool IsSpriteUnderInput(ISprite sprite)
        {
            Point inputPoint = _inputController.InputPoint;

            if (!_inputState.ShouldInputEventsBeProcessed(inputPoint))
            {
                return false;
            }

            return sprite.HitTest(inputPoint);
        }

        private void InputControllerOnMouseWheelMoved(object sender, MouseWheelEventArgs mouseWheelEventArgs)
        {
            if (!_inputState.ShouldInputEventsBeProcessed(mouseWheelEventArgs.Point))
            {
                return;
            }

            var screenPosition = mouseWheelEventArgs.Point;
            var spritesUnderPoint = FindSpritesUnderPoint(screenPosition);

            // Only the top sprite under the point receives the wheel event; sprites beneath it get
            // nothing.
            if (spritesUnderPoint.TopSprite != null)
            {
                var args = new ScrollWheelEventArgs
                {
                    Point = screenPosition,
                    Delta = (float) _scrollWheelFixer.GetScrollDelta(mouseWheelEventArgs.ScrollDelta)
                };
                spritesUnderPoint.TopSprite.FireScrollWheelMoved(spritesUnderPoint.TopSprite, args);
            }
        }
        
        private PressEventArgs CreatePressEventArgs(SpritesUnderPoint spritesUnderPoint, InputControllerEventArgs args)
        {
            var pressArgs = new PressEventArgs
            {
                Point = args.InputPoint, SpritesUnderPoint = spritesUnderPoint
            };
            return pressArgs;
        }

        /// <summary>
        /// Holds, for the current press, the sprites that received PressBegan, in hit order. The
        /// list is null between presses, which Any treats as empty.
        /// </summary>
        private class SpriteTracker : IDisposable
        {
            private List<ISprite> _trackedSprites;

            public SpriteTracker()
            {

            }

            public bool Any { get { return _trackedSprites != null && _trackedSprites.Count > 0; } }

            /// <summary>
            /// The first sprite is always added, and each later one only if the sprite before it
            /// passes events through. Example: A (passthrough) over B (not) over C tracks A and B,
            /// and C is cut off.
            /// </summary>
            public void AddRange(ISprite[] sprites)
            {
                if (_trackedSprites == null)
                    _trackedSprites = new List<ISprite>();

                bool previousSpritePassesThroughEvents = false;
                for (int i = 0; i < sprites.Length; i++)
                {
                    if (i > 0 && previousSpritePassesThroughEvents == false) { break; }
                    previousSpritePassesThroughEvents = sprites[i].PassthroughEvents;

                    if (_trackedSprites.Contains(sprites[i]) == false)
                    {
                        _trackedSprites.Add(sprites[i]);
                    }
                }
            }

            /// <summary>
            /// Stops at the first sprite whose predecessor does not pass events through. Sprites
            /// that lost focus or are not clickable are skipped, but they still count as the
            /// predecessor for the next sprite.
            /// </summary>
            public void FireSpriteEvents(EventType eventType, PressEventArgs args)
            {
                for (int i = 0; i < _trackedSprites.Count; i++)
                {
                    var previousSprite = i - 1 >= 0 ? _trackedSprites[i - 1] : null;
                    var sprite = _trackedSprites[i];

                    // if the previous sprite (the one inside this one), breaks the chain then dont fire anymore events
                    if (previousSprite != null && previousSprite.PassthroughEvents == false)
                    {
                        break;
                    }

                    if (sprite.LostFocus || sprite.IsClickable == false)
                    {
                        continue;
                    }

                    var pressIsInside = sprite.HitTest(args.Point);
                    // The same args object is reused for every sprite, so these flags are
                    // recomputed for each one before its event fires.
                    args.PressIsInside = pressIsInside;
                    // Example: a press that was inside and is now outside gives PressLeft true and
                    // PressEntered false.
                    args.PressLeft = sprite.WasPressInsideCurrentSprite && !pressIsInside;
                    args.PressEntered = !sprite.WasPressInsideCurrentSprite && pressIsInside;
                    sprite.WasPressInsideCurrentSprite = pressIsInside;

                    switch (eventType)
                    {
                        case EventType.PressBegan:
                            if (sprite.Dragging.IsEnabled)
                            {
                                sprite.Dragging.WasDraggedTooFarToFirePressedEvent = false;
                                // The offset from the sprite's registration point to the press is
                                // kept so that later moves preserve where in the sprite it was
                                // grabbed.
                                sprite.Dragging.DragOffset = new Point(args.Point.X - sprite.ScreenX - sprite.RegPoint.X,
                                                                       args.Point.Y - sprite.ScreenY - sprite.RegPoint.Y);
                                sprite.Dragging.InitialDragLocation = args.Point;

                                UpdatePositionOfDraggableSprite(sprite, args.Point);
                            }

                            sprite.FirePressBegan(sprite, args);
                            break;
                        case EventType.PressMoved:
                            sprite.FirePressMoved(sprite, args);
                            break;
                        case EventType.PressEnded:
                            sprite.FirePressEnded(sprite, args);

                            // Pressed fires for a plain sprite only when it is released inside it.
                            // For a draggable sprite it fires only if the sprite never moved past
                            // the drag threshold, wherever it is released.
                            bool shouldFireWithoutDragging = sprite.Dragging.IsEnabled == false && args.PressIsInside;
                            bool shouldFireWithDragging    = sprite.Dragging.IsEnabled == true  && sprite.Dragging.WasDraggedTooFarToFirePressedEvent == false;

                            if (shouldFireWithoutDragging || shouldFireWithDragging)
                            {
                                sprite.FirePressed(sprite, args);
                            }
                            break;
                        case EventType.DoubleTapped:
                            sprite.FireDoubleTapped(sprite, args);
                            break;
                    }
                }
            }

            public void UpdateDraggableSpritePositions(Point point)
            {
                for (int i = 0; i < _trackedSprites.Count; i++)
                {
                    if (_trackedSprites[i] != null && _trackedSprites[i].Dragging.IsEnabled)
                    {
                        UpdatePositionOfDraggableSprite(_trackedSprites[i], point);
                    }
                }
            }

            private void UpdatePositionOfDraggableSprite(ISprite sprite, Point screenPosition)
            {
                // Converts the screen point into the parent's space, removes the grab offset and
                // clamps the result to the drag rectangle.
                var pointWithinSprite = screenPosition - new Point(sprite.OffsetFromParentsX, sprite.OffsetFromParentsY);
                var newPosition = (pointWithinSprite - sprite.Dragging.DragOffset).Clamp(sprite.Dragging.Rect);
                sprite.Location = newPosition;

                var difference = sprite.Dragging.InitialDragLocation - screenPosition;
                // Either axis past the threshold counts. Example: with threshold 10, start
                // (100,100) and now (105,115), Y differs by 15, so Pressed will not fire on
                // release. The flag stays set until the next PressBegan clears it.
                if ((Math.Abs(difference.X) > sprite.Dragging.DragThresholdForPressedEvent) ||
                    (Math.Abs(difference.Y) > sprite.Dragging.DragThresholdForPressedEvent))
                {
                    sprite.Dragging.WasDraggedTooFarToFirePressedEvent = true;
                }
            }

            public void Reset()
            {
                if (_trackedSprites == null)
                {
                    return;
                }
                
                for (int i = 0; i < _trackedSprites.Count; i++)
                {
                    _trackedSprites[i].WasPressInsideCurrentSprite = false;
                    _trackedSprites[i].LostFocus = false;
                }
                _trackedSprites = null;
            }

            /// <summary>
            /// Draggable sprites are never marked as lost. A non-draggable sprite that leaves the
            /// hit list gets LostFocus and a PressEnded with PressLeft set, and when it is back
            /// under the point it gets PressBegan with PressEntered. A sprite marked lost here is
            /// not under the point, so both blocks never fire for it in one call.
            /// </summary>
            public void CheckForSpritesThatHaveLostFocus(PressEventArgs args)
            {
                if (_trackedSprites == null)
                {
                    return;
                }
                
                foreach (var sprite in _trackedSprites)
                {
                    if (sprite.Dragging.IsEnabled)
                        continue;

                    if (!sprite.LostFocus)
                    {
                        if (!args.SpritesUnderPoint.AllSprites.Contains(sprite))
                        {
                            sprite.LostFocus = true;
                            args.PressLeft = true;
                            sprite.FirePressEnded(sprite, args);
                        }
                    }

                    if (sprite.LostFocus)
                    {
                        if (args.SpritesUnderPoint.AllSprites.Contains(sprite))
                        {
                            args.PressEntered = true;
                            sprite.LostFocus = false;
                            sprite.FirePressBegan(sprite, args);
                        }
                    }
                }
            }

            /// <summary>
            /// Only empties the list; unlike Reset, it leaves the sprites' flags as they are.
            /// </summary>
            public void Dispose()
            {
                if (_trackedSprites != null)
                {
                    _trackedSprites.Clear();
                }
            }
        }

        public class ScrollWheelFixer
        {
            private double? _compensation;

            public ScrollWheelFixer()
            {
                
            }

            /// <summary>
            /// The scale is fixed on the first call by dividing by ten until the absolute delta
            /// drops below one. Example: a first delta of 120 gives 0.001, so 120 returns 0.12 and
            /// a later 240 returns 0.24. A first delta below one, including zero, fixes the scale
            /// at 1.
            /// </summary>
            public double GetScrollDelta(double delta)
            {
                if (_compensation == null)
                {
                    var d = Math.Abs(delta);
                    _compensation = 1;
                    while (d >= 1)
                    {
                        d = d / 10;
                        _compensation /= 10;
                    }
                }

                return delta * _compensation.Value;
            }
        }


        private enum EventType
        {
            PressBegan,
            PressMoved,
            PressEnded,
            DoubleTapped
        }

        public void Dispose()
        {
            // Detaching first stops the controller from calling into a disposed manager, and
            // clearing the events below drops every subscriber.
            _inputController.InputBegan -= InputControllerOnInputBegan;
            _inputController.InputMoved -= InputControllerOnInputMoved;
            _inputController.InputEnded -= InputControllerOnInputEnded;
            _inputController.MouseWheelMoved -= InputControllerOnMouseWheelMoved;
            if (_spriteTracker != null) _spriteTracker.Dispose();
            PressBegan = null;
            PressMoved = null;
            DoubleTapped = null;
            PressEnded = null;
        }
    }
}
