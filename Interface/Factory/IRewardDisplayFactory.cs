/*
 * Declares an empty interface with no members for implementers to fulfil.
 */
namespace Imagine.Interface.Factory
{
    public interface IRewardDisplayFactory
    {
    }
}
