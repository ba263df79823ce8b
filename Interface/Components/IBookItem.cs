/*
 * An interface with no members, which types implement to be marked as book items.
 */
namespace Imagine.Interface.Components
{
    public interface IBookItem
    {
    }
}
