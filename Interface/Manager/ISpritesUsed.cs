/*
 * Marker interface with no members; implementing it only tags a type.
 */
namespace Imagine.Interface.Manager
{
    public interface ISpritesUsed
    {
    }
}
