/*
 * Declares an empty factory contract for level bars, with no members.
 */
namespace Imagine.Interface.Factory
{
    public interface ILevelBarFactory
    {
    }
}
