/*
 * Defines the collision event delegate and an interface for objects that expose their sprite.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Blaster {
    public delegate void CollisionEventHandler(object sender, CollisionEventArgs args);

    public interface ICollidable {
        ISprite GetSprite();
    }
}
