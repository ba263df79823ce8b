/*
 * Single readiness flag, extended by IMonkeyFactory and IPlaceableItemsManager.
 */
namespace Imagine.Mercury
{
    public interface IReady
    {
        bool IsReady { get; }
    }
}
