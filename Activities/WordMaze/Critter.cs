/*
 * Wraps the player-steered maze sprite and decides how far it may move each step. Update recenters
 * the registration point, asks the gate and finish colliders whether the sprite's bounds overlap
 * them, raises GateCollision for a closed gate and FinishCollision at the finish, then moves to
 * the point GetMovementDelta returns. That point steps toward the target at a fixed speed without
 * overshooting, and each axis stays put when the probe on that side sits on a wall pixel. Probes
 * are cached from the sprite's size until Resize clears them, and a helper marks each probe with a
 * color for its collision state.
 */
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using System;

namespace Imagine.Activities.WordMaze
{
    public class Critter : IDisposable
    {
        /// <summary>
        /// Four probe offsets, measured from the sprite's top-left corner, that are tested against
        /// the wall image; they are set once in the constructor.
        /// </summary>
        private class BorderPoints
        {
            public Point Top { get; private set; }
            public Point Left { get; private set; }
            public Point Right { get; private set; }
            public Point Bottom { get; private set; }

            public BorderPoints(Point top, Point left, Point right, Point bottom)
            {
                this.Top = top;
                this.Left = left;
                this.Right = right;
                this.Bottom = bottom;
            }
        }

        /// <summary>
        /// Per-side wall test results; true means the probe on that side landed on a wall pixel and
        /// movement toward that side is blocked.
        /// </summary>
        private class Collisions
        {
            public bool Top { get; private set; }
            public bool Left { get; private set; }
            public bool Right { get; private set; }
            public bool Bottom { get; private set; }

            public Collisions(bool top, bool left, bool right, bool bottom)
            {
                this.Top = top;
                this.Left = left;
                this.Right = right;
                this.Bottom = bottom;
            }
        }

        /// <summary>
        /// Shows the probes on screen as 3x3 rectangles created under the critter sprite, red for a
        /// colliding side and blue for a clear one.
        /// </summary>
        private class BorderPointDebugger
        {
            private const bool Debug = true;
            private readonly IRectangleSprite _top;
            private readonly IRectangleSprite _left;
            private readonly IRectangleSprite _right;
            private readonly IRectangleSprite _bottom;

            public BorderPointDebugger(IRectangleFactory rectangleFactory, ISprite critter)
            {
                _top = InitializeDebugRectangle(rectangleFactory, critter);
                _left = InitializeDebugRectangle(rectangleFactory, critter);
                _right = InitializeDebugRectangle(rectangleFactory, critter);
                _bottom = InitializeDebugRectangle(rectangleFactory, critter);

                _top.Visible = true;
                _left.Visible = true;
                _right.Visible = true;
                _bottom.Visible = true;
            }

            public void SetLocations(Point top, Point left, Point right, Point bottom)
            {
                _top.Location = top;
                _left.Location = left;
                _right.Location = right;
                _bottom.Location = bottom;
            }

            public void SetCollisions(bool top, bool left, bool right, bool bottom)
            {
                _top.SetColor(BoolToColor(top));
                _left.SetColor(BoolToColor(left));
                _right.SetColor(BoolToColor(right));
                _bottom.SetColor(BoolToColor(bottom));
            }

            private Color BoolToColor(bool boolean)
            {
                return boolean ? Colors.Red : Colors.Blue;
            }

            private static IRectangleSprite InitializeDebugRectangle(IRectangleFactory rectangleFactory, ISprite parent)
            {
                IRectangleSprite debugRectangle = rectangleFactory.Create(parent);
                debugRectangle.Width = 3;
                debugRectangle.Height = 3;

                return debugRectangle;
            }
        }
        
        /// <summary>
        /// Speed in screen units per second; GetMovementDelta multiplies it by the elapsed seconds,
        /// so 0.05 s allows a step of 15 before clamping to the target.
        /// </summary>
        private const double Velocity = 300;

        private readonly IGraphic _sprite;
        private readonly WallCollider _wallCollider;
        private readonly GateCollider _gateCollider;
        private readonly FinishCollider _finishCollider;
        private readonly BorderPointDebugger _borderPointDebugger;

        /// <summary>
        /// Backing delegates for the custom event accessors below, kept as fields so Update can
        /// raise them directly.
        /// </summary>
        private EventHandler _finishCollision;
        private EventHandler<GateCollisionEventArgs> _gateCollision;
        /// <summary>
        /// Cached probe offsets; null means GetCollisionPoints must rebuild them from the current
        /// width and height.
        /// </summary>
        private BorderPoints _collisionPoints;

        /// <summary>
        /// Gets the sprite.
        /// </summary>
        public IGraphic Sprite { get { return _sprite; } }

        /// <summary>
        /// Gets or sets the sprite's screen location.  Useful for getting or setting the sprite's position.
        /// </summary>
        public Point Location
        {
            get { return _sprite.Location;}
            // Direct placement pauses the trail around the assignment and then resumes it; Update
            // moves through MoveTo instead, so normal steps do not pass through this setter.
            set
            {
                _sprite.StopTrailing();
                _sprite.Location = value;
                _sprite.StartTrailing();
            }
        }

        /// <summary>
        /// Gets or sets the sprite's registration point.  This point is the center of rotation, scaling, and movement orientation.  By default (regX, regY) <em>is</em> prepopulated at the sprite's (width/2, hieght/2), allowing most images to properly rotate about their centers by default.
        /// </summary>
        public Point RegPoint
        {
            get { return _sprite.RegPoint; }
            set { _sprite.RegPoint = value; }
        }

        public double Width { get { return _sprite.Width; } }

        public double Height { get { return _sprite.Height; } }

        public Rect ScreenRect { get { return _sprite.ScreenRect; } }

        public event EventHandler FinishCollision
        {
            add { _finishCollision += value; }
            remove { _finishCollision -= value; }
        }

        public event EventHandler<GateCollisionEventArgs> GateCollision
        {
            add { _gateCollision += value; }
            remove { _gateCollision -= value; }
        }

        /// <summary>
        /// Delegate will be fired when the sprite is moved (pressed and dragged) by the user.
        /// </summary>
        /// <returns>Nothing.</returns>
        /// <param name="PressEventArgs">Contains PressLocation (the Point of press), LocationDelta (the amount that sprite has been moved by user, with (0, 0) representing the original PressLocation, and Pressed (a simple bool indicating that this component is still being pressed).</param>
        public event EventHandler<PressEventArgs> PressMoved
        {
            // Subscriptions go straight to the underlying sprite, so the critter keeps no handler
            // of its own for press-drag input.
            add { _sprite.PressMoved += value; }
            remove { _sprite.PressMoved -= value; }
        }

        /// <summary>
        /// Returns a newly created IImagine Critter to be used in the Word Maze.
        /// </summary>
        public Critter(IRectangleFactory rectangleFactory, IGraphic sprite, WallCollider wallCollider, GateCollider gateCollider, FinishCollider finishCollider)
        {
            _sprite = sprite;
            _wallCollider = wallCollider;
            _gateCollider = gateCollider;
            _finishCollider = finishCollider;
            _borderPointDebugger = new BorderPointDebugger(rectangleFactory, sprite);

            // The trail is attached once here; the Location setter later pauses and resumes it
            // rather than attaching it again.
            _sprite.AttachTrail(new Color(0, 128, 0, 75), 10, 7, 2);
        }

        /// <summary>
        /// Resizes the sprite and its media.
        /// </summary>
        /// <param name="scale">The proportion that media will be resized by.</param>
        public void Resize(double scale)
        {
            _sprite.Resize(scale);
            // Dropping the cache makes the next movement rebuild the probes from the new size.
            _collisionPoints = null;
        }

        /// <summary>
        /// Makes the sprite receptive to movement and press events.
        /// </summary>
        public void Enable()
        {
            _sprite.Enable();
        }
        
        /// <summary>
        /// Makes the sprite unreceptive to movement and press events.
        /// </summary>
        public void Disable()
        {
            _sprite.Disable();
        }

        /// <summary>
        /// Advances the critter one step toward desiredLocation. Collision events are raised before
        /// moving, from the current position; a gate is reported only when the first overlapping
        /// gate is still closed, and the finish event fires on any overlap of bounding rectangles.
        /// deltaSeconds scales the step length.
        /// </summary>
        public void Update(double deltaSeconds, Point desiredLocation)
        {
            // Recentering on every step keeps rotation and movement anchored at the middle even if
            // the size changed since the last call.
            _sprite.RegPoint = new Point(Width / 2, Height / 2);

            Gate gate = _gateCollider.IsColliding(this);
            if (gate != null && !gate.IsOpen)
            {
                _gateCollision.RaiseEvent(this, new GateCollisionEventArgs(gate));
            }

            if (_finishCollider.IsColliding(this))
            {
                _finishCollision.RaiseEvent(this, new EventArgs());
            }

            // GetMovementDelta yields an absolute position, not an offset, and that position is
            // what MoveTo receives.
            Sprite.MoveTo(GetMovementDelta(deltaSeconds, desiredLocation));
        }

        private Point GetMovementDelta(double deltaSeconds, Point desiredLocation)
        {
            // Unit vector from the current location toward the target; when the two are equal, no
            // axis branch below runs, so the current location is returned unchanged.
            Point direction = new Point(desiredLocation.X - Location.X, desiredLocation.Y - Location.Y).Normalize();
            
            // Unclamped next position: from (100,100) toward (105,100) with 0.1 s elapsed, the
            // step of 30 gives (130,100).
            Point desiredDelta = Location.Add(direction.Scale(Velocity * deltaSeconds));
            // Each axis is clamped so the step cannot pass the target: in the example X becomes
            // min(130,105)=105, and Y, which is not increasing, takes max(100,100)=100.
            Point movementDelta = new Point(desiredLocation.X > Location.X ? System.Math.Min(desiredDelta.X, desiredLocation.X) : System.Math.Max(desiredDelta.X, desiredLocation.X), desiredLocation.Y > Location.Y ? System.Math.Min(desiredDelta.Y, desiredLocation.Y) : System.Math.Max(desiredDelta.Y, desiredLocation.Y));

            // Starts from the current position; each axis is overwritten only when moving along it
            // and its leading probe is clear, so a wall on one side still lets the other axis
            // slide.
            Point finalPoint = Location;

            BorderPoints point = GetCollisionPoints();
            // Probe offsets are sprite-relative, so the sprite's screen top-left is added before
            // each point is sampled against the wall image.
            Collisions collisions = new Collisions(_wallCollider.IsColliding(point.Top.Add(_sprite.ScreenRect.TopLeft)), _wallCollider.IsColliding(point.Left.Add(_sprite.ScreenRect.TopLeft)), _wallCollider.IsColliding(point.Right.Add(_sprite.ScreenRect.TopLeft)), _wallCollider.IsColliding(point.Bottom.Add(_sprite.ScreenRect.TopLeft)));
            _borderPointDebugger.SetCollisions(collisions.Top, collisions.Left, collisions.Right, collisions.Bottom);

            // Horizontal motion checks only the probe on the side being moved toward: Right when X
            // grows, Left when it shrinks.
            if (desiredLocation.X > Location.X)
            {
                if (!collisions.Right)
                {
                    finalPoint.X = movementDelta.X;
                }
            }
            else if (desiredLocation.X < Location.X)
            {
                if (!collisions.Left)
                {
                    finalPoint.X = movementDelta.X;
                }
            }

            // Vertical motion works the same way: increasing Y checks the Bottom probe, decreasing
            // Y the Top probe.
            if (desiredLocation.Y > Location.Y)
            {
                if (!collisions.Bottom)
                {
                    finalPoint.Y = movementDelta.Y;
                }
            }
            else if (desiredLocation.Y < Location.Y)
            {
                if (!collisions.Top)
                {
                    finalPoint.Y = movementDelta.Y;
                }
            }

            return finalPoint;
        }

        /// <summary>
        /// Probes lie inside the sprite at thirds of its size, not on its edge: a 60x30 sprite
        /// gives top (30,10), left (20,15), right (40,15) and bottom (30,20).
        /// </summary>
        private BorderPoints GetCollisionPoints()
        {
            // The probes are computed from the current size and cached until the next Resize.
            if (_collisionPoints == null)
            {
                Point top = new Point(_sprite.Width / 2, _sprite.Height / 3);
                Point left = new Point(_sprite.Width / 3, _sprite.Height / 2);
                Point right = new Point((_sprite.Width / 3) * 2, _sprite.Height / 2);
                Point bottom = new Point(_sprite.Width / 2, (_sprite.Height / 3) * 2);
                // Debug markers are moved only when the probes are rebuilt, so they stay in step
                // with the cache.
                _borderPointDebugger.SetLocations(top, left, right, bottom);

                _collisionPoints = new BorderPoints(top, left, right, bottom);
            }
            return _collisionPoints;
        }

        /// <summary>
        /// Disposes the sprite only; the colliders and the graphics they test against are left to
        /// the code that created them.
        /// </summary>
        public void Dispose()
        {
            _sprite.Dispose();
        }
    }
}
