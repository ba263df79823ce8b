/*
 * Opens or closes the store menu through one toggle call.
 */
namespace Imagine.Mercury
{
    public interface IStoreMenuController
    {
        void ToggleStoreOpen();
    }
}
