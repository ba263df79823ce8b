/*
 * Adds no members to ISprite and only gives sprites another type.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Manager
{
    public interface ISpriteShell : ISprite
    {
    }
}
