/*
 * Resizable box contract with PressBegan and Pressed events, a Download wait event, Init, and a
 * gray state that is queried through IsGray and IsDefault.
 */
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;

namespace Imagine.Interface.Components
{
    public interface IResizableBox
    {
        event EventHandler<PressEventArgs> PressBegan;
        event EventHandler<PressEventArgs> Pressed;
        DownloadWaitEvent Download();
        void Enable();
        void Gray();
        void Ungray();
        void Init();
        bool IsDefault();
        bool IsGray();
    }
}
