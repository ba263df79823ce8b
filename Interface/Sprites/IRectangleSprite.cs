/*
 * A highlightable sprite that adds no members of its own.
 */
namespace Imagine.Interface.Sprites
{
    public interface IRectangleSprite : ISprite, IHighlightable
    {
    }
}
