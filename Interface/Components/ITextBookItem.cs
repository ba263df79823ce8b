/*
 * Declares an empty marker interface with no members.
 */
namespace Imagine.Interface.Components
{
    public interface ITextBookItem
    {
    }
}
