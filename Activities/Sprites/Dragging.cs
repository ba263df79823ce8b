/*
 * Adds drag momentum and scroll-wheel scrolling to one sprite. Setting IsEnabled, HasMomentum or
 * EnableScrollWheel re-evaluates which handlers are attached. Momentum needs both enabled and
 * momentum on, and scrolling needs enabled plus a wheel mode other than Disabled. During a press,
 * moves record velocity; after release, a per-frame action registered with the state manager keeps
 * moving the sprite, decaying velocity by friction and clamping to Rect, until a frame moves less
 * than half a unit on both axes.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Sprites
{
    public class Dragging : IDragging
    {
        private const int HALF_INT_MAX = Int32.MaxValue/2;
        private const float DeltaPerTick = 0.1f;

        private readonly Sprite _sprite;
        private readonly StateManager _stateManager;

        private Point _velocity;
        private Point _lastPoint;
        private bool _moveSprite;

        private bool _isEnabled;
        private bool _hasMomentum;
        private ScrollWheel _enableScrollWheel;
        /// <summary>
        /// These flags make registration idempotent, so toggling properties never attaches the same
        /// handler twice or detaches one that was never attached.
        /// </summary>
        private bool _areMomentumEventsRegistered;
        private bool _areScrollWheelEventsRegistered;

        public Dragging(Sprite sprite, StateManager stateManager)
        {
            _sprite = sprite;
            _stateManager = stateManager;
            _velocity = new Point(0, 0);
            _areMomentumEventsRegistered = false;
            _areScrollWheelEventsRegistered = false;
            _isEnabled = false;
            _hasMomentum = false;
            _enableScrollWheel = ScrollWheel.Disabled;
            // The default bounds run from about -1073741823 to +1073741824 on each axis, so
            // clamping has effectively no effect until Rect is changed.
            Rect = new Rect(-HALF_INT_MAX, -HALF_INT_MAX, Int32.MaxValue, Int32.MaxValue);
            Friction = 8;
            ScrollDistance = 50;
            DragThresholdForPressedEvent = 10;
        } 

        public event EventHandler<LocationArgs> MomentumMoving;
        public event EventHandler<LocationArgs> MomentumEnded;

        public Boolean WasDraggedTooFarToFirePressedEvent { get; set; }

        public Point DragOffset { get; set; }

        public Point InitialDragLocation { get; set; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                HandleEventRegistration();
            }
        }

        public bool HasMomentum
        {
            get { return _hasMomentum; }
            set
            {
                _hasMomentum = value;
                HandleEventRegistration();
            }
        }

        public ScrollWheel EnableScrollWheel
        {
            get { return _enableScrollWheel; }
            set
            {
                _enableScrollWheel = value;
                HandleEventRegistration();
            }
        }
        
        public float ScrollDistance { get; set; }

        private void SpriteScrollWheelMoved(object sender, ScrollWheelEventArgs scrollWheelEventArgs)
        {
            // Stops any momentum glide so that HandleVelocity does not keep moving the sprite
            // after a wheel scroll.
            _moveSprite = false;
            // With the defaults, a wheel delta of 0.1 scrolls 50 * 0.1 / 0.1 = 50 units, and a
            // delta of -0.2 scrolls -100.
            var scroll = ScrollDistance * scrollWheelEventArgs.Delta / DeltaPerTick;
            var point = _sprite.Location;
            if (EnableScrollWheel == ScrollWheel.Vertical)
            {
                point.Y += scroll;
            }
            else if (EnableScrollWheel == ScrollWheel.Horizontal)
            {
                point.X += scroll;
            }

            point = point.Clamp(Rect);

            _sprite.Location = point;
        }

        private void HandleEventRegistration()
        {
            if (_hasMomentum && _isEnabled)
            {
                if (!_areMomentumEventsRegistered)
                {
                    _areMomentumEventsRegistered = true;
                    // HandleVelocity runs on every state-manager tick while registered, but does
                    // nothing unless a release has set _moveSprite.
                    _stateManager.RegisterAction(HandleVelocity);
                    _sprite.PressBegan += SpritePressBegan;
                    _sprite.PressEnded += SpritePressEnded;
                    _sprite.PressMoved += SpritePressMoved;
                }
            }
            else
            {
                if (_areMomentumEventsRegistered)
                {
                    _areMomentumEventsRegistered = false;
                    _stateManager.UnRegisterAction(HandleVelocity);
                    _sprite.PressBegan -= SpritePressBegan;
                    _sprite.PressEnded -= SpritePressEnded;
                    _sprite.PressMoved -= SpritePressMoved;
                }
            }

            if (EnableScrollWheel != ScrollWheel.Disabled && _isEnabled)
            {
                if (!_areScrollWheelEventsRegistered)
                {
                    _areScrollWheelEventsRegistered = true;
                    _sprite.ScrollWheelMoved += SpriteScrollWheelMoved;
                }
            }
            else
            {
                if (_areScrollWheelEventsRegistered)
                {
                    _areScrollWheelEventsRegistered = false;
                    _sprite.ScrollWheelMoved -= SpriteScrollWheelMoved;
                }
            }
        }

        public Rect Rect { get; set; }

        public float Friction { get; set; }

        public double DragThresholdForPressedEvent { get; set; }

        public void Dispose()
        {
            // Routing through the property runs HandleEventRegistration, which detaches every
            // handler and the per-frame action.
            IsEnabled = false;
        }

        private void SpritePressBegan(object sender, PressEventArgs e)
        {
            _moveSprite = false;
            _lastPoint = e.Point;
            _velocity = new Point(0, 0);
        }

        private void SpritePressMoved(object sender, PressEventArgs e)
        {
            Point delta = e.Point - _lastPoint;
            // Velocity is distance per unit of frame time; for example, a 6-unit move with
            // DeltaTime 0.02 gives 300.
            _velocity = delta/_stateManager.Time.DeltaTime;
            _lastPoint = e.Point;
        }

        private void SpritePressEnded(object sender, PressEventArgs e)
        {
            // Momentum starts only if the last move left a nonzero velocity; a release with no
            // move since PressBegan leaves velocity zero.
            _moveSprite = _velocity.X != 0 || _velocity.Y != 0;
        }

        private void HandleVelocity()
        {
            if (!_moveSprite)
                return;

            Point newLocation = (_sprite.Location + _velocity*_stateManager.Time.DeltaTime).Clamp(Rect);

            // The glide stops once a frame would move less than 0.5 on both axes. The final
            // coordinates are truncated toward zero before MomentumEnded is raised.
            if (Math.Abs(newLocation.X - _sprite.X) < 0.5 && Math.Abs(newLocation.Y - _sprite.Y) < 0.5)
            {
                _moveSprite = false;
                newLocation.X = (int)newLocation.X;
                newLocation.Y = (int) newLocation.Y;
                MomentumEnded.RaiseEvent(this, new LocationArgs(newLocation));
            }
            else
            {
                // For example, Friction 8 and DeltaTime 0.02 give a factor of 0.84, so a velocity
                // of 300 drops to 252. A frame long enough that Friction*DeltaTime exceeds 1
                // clamps the factor to 0, and the next tick then ends the glide.
                float deltaFriction = 1 - Friction*_stateManager.Time.DeltaTime;
                if (deltaFriction < 0)
                    deltaFriction = 0;

                _velocity*= deltaFriction;

                MomentumMoving.RaiseEvent(this, new LocationArgs(newLocation));
            }
            // Both events fire before the sprite moves, so handlers see the old sprite location
            // alongside the new one in the arguments.
            _sprite.Location = newLocation;
        }
    }
}
