/*
 * Raises collision events while a sprite is dragged. A hit box, CollidableRect, is given relative
 * to the sprite's top-left corner. On every PressMoved it is shifted by the sprite's position and
 * tested against a list of target rectangles in stage coordinates. Each intersecting target raises
 * OnCollisionWithTarget once per move. Collision checking starts off and needs EnableCollision;
 * dragging is switched separately on the wrapped sprite.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Framework
{
    public class CollidableSprite
    {
        public class CollisionEventArgs : EventArgs
        {
            public Rect CollidedWithRect { get; protected internal set; }
            public bool Handled { get; protected internal set; }

            public CollisionEventArgs(Rect rect)
            {
                CollidedWithRect = rect;
            }
        }

        public ISprite Test_sprite
        {
            get { return _sprite; }
        }
        public Point Location
        {
            get { return _sprite.Location; }
            set { _sprite.Location = value; }
        }

        public int ZIndex
        {
            get { return _sprite.ZIndex; }
            set { _sprite.ZIndex = value; }
        }

        private readonly ISprite _sprite;
        /// <summary>
        /// Offset and size relative to the sprite, not stage coordinates.
        /// </summary>
        public Rect CollidableRect { get; set; }
        private readonly List<Rect> _targets;
        private EventHandler<CollisionEventArgs> _onCollisionWithTarget;

        public bool IsDraggingEnabled
        {
            get { return _sprite.IsEnabled; }
        }

        public bool IsCollisionEnabled { get; private set; }

        public event EventHandler<CollisionEventArgs> OnCollisionWithTarget
        {
            add { _onCollisionWithTarget += value; }
            remove { _onCollisionWithTarget -= value; }
        }

        public CollidableSprite(ISprite sprite, double x, double y, double w, double h)
        {
            _sprite = sprite;
            CollidableRect = new Rect(x, y, w, h);
            _targets = new List<Rect>();
            _sprite.PressMoved += _sprite_PressMoved;
        }

        public void AddTarget(double x, double y, double w, double h)
        {
            Rect newTarget = new Rect(x, y, w, h);
            AddTarget(newTarget);
        }

        public void AddTarget(Rect toAdd)
        {
            _targets.Add(toAdd);
        }

        /// <summary>
        /// Removes the first target equal to the given rectangle; returns false when none matches.
        /// </summary>
        public bool RemoveTarget(Rect toRemove)
        {
            return _targets.Remove(toRemove);
        }

        public void ClearTargets()
        {
            _targets.Clear();
        }

        private void _sprite_PressMoved(object sender, PressEventArgs e)
        {
            // With no subscribers the whole check is skipped and no hit box is built.
            if (IsCollisionEnabled && _onCollisionWithTarget != null)
            {
                // E.g. CollidableRect (5,5,10,10) on a sprite at (100,200) tests (105,205,10,10).
                Rect collidableHitsZone = new Rect(CollidableRect.X + _sprite.X, CollidableRect.Y + _sprite.Y,
                    CollidableRect.Width, CollidableRect.Height);
                // Overlapping several targets raises several events during one move, in list
                // order.
                foreach (Rect r in _targets)
                    if (collidableHitsZone.IntersectsWith(r))
                    {
                        CollisionEventArgs collisionEventArgs = new CollisionEventArgs(r);
                        _onCollisionWithTarget(this, collisionEventArgs);
                    }
            }
        }

        /// <summary>
        /// Switches both the sprite and its dragging behaviour, so IsDraggingEnabled, which reads
        /// the sprite's IsEnabled, follows.
        /// </summary>
        public void EnableDragging()
        {
            _sprite.Enable();
            _sprite.Dragging.IsEnabled = true;
        }

        public void DisableDragging()
        {
            _sprite.Disable();
            _sprite.Dragging.IsEnabled = false;
        }

        public void EnableCollision()
        {
            IsCollisionEnabled = true;
        }

        public void DisableCollision()
        {
            IsCollisionEnabled = false;
        }

        public WaitEvent SlideTo(Point point, int milliseconds)
        {
            return _sprite.SlideTo(point, milliseconds, 0);
        }
    }
}
