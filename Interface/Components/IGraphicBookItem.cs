/*
 * Declares an empty marker interface that adds no members of its own.
 */
namespace Imagine.Interface.Components
{
    public interface IGraphicBookItem
    {
    }
}
