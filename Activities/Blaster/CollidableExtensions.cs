/*
 * Decides whether two collidable objects touch, using their sprites' locations and sizes. Cheap
 * bounding-box rejections run first, and only boxes that may overlap reach the sprite's own
 * IsCollidingWith test. CollisionEventArgs carries the other object of a collision to event
 * handlers.
 */
using System;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Blaster
{
    public class CollisionEventArgs : EventArgs
    {
        public readonly ICollidable OtherObject;

        public CollisionEventArgs(ICollidable otherObject)
        {
            OtherObject = otherObject;
        }
    }
    public static class CollidableExtensions
    {
        /// <summary>
        /// Example: A at X 10 with width 20 spans 10 to 30. B at X 40 has leftB 40, which is
        /// greater than rightA 30, so the result is false without calling IsCollidingWith.
        /// </summary>
        public static bool DetectCollision(this ICollidable collidable, ICollidable other)
        {
            var collidableSprite = collidable.GetSprite();
            var otherSprite = other.GetSprite();
            var leftA = collidableSprite.Location.X;
            var leftB = otherSprite.Location.X;
            var rightA = collidableSprite.Location.X + collidableSprite.Width;
            var rightB = otherSprite.Location.X + otherSprite.Width;
            var topA = collidableSprite.Location.Y;
            var topB = otherSprite.Location.Y;
            var bottomA = collidableSprite.Location.Y + collidableSprite.Height;
            var bottomB = otherSprite.Location.Y + otherSprite.Height;

            // Return if the target is off the screen or the laser is off the screen
            if (bottomA <= 0 || bottomB <= 0 || topA >= 500 || topB >= 500)
                return false;

            // If any of the sides of A are outside of B, no collision
            if (bottomA < topB || topA > bottomB || (rightA < leftB || leftA > rightB))
                return false;

            // Because the checks above use strict comparisons, boxes that only share an edge still
            // reach this test. For example, bottomA equal to topB is decided here.
            return collidable.GetSprite().IsCollidingWith(other.GetSprite());
        }
    }
}
