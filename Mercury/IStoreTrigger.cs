/*
 * Exposes open and close store events alongside a toggle call.
 */
using System;

namespace Imagine.Mercury
{
    public interface IStoreTrigger
    {
        event Action OpenStoreButtonPressed;

        event Action CloseStoreButtonPressed;

        void ToggleStoreOpen();
    }
}
