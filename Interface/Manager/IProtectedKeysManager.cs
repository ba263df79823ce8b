/*
 * Can be enabled or disabled, and raises events when an activity is skipped, when it is
 * interrupted, when it times out and when it is toggled.
 */
using System;

namespace Imagine.Interface.Manager
{
    public interface IProtectedKeysManager
    {
        event EventHandler<ProtectedKeysEventArgs> ActivitySkipped;
        event EventHandler Interrupted;
        event EventHandler TimedOut;
        event EventHandler<ProtectedKeysToggledEventArgs> Toggled;
        bool IsEnabled { get; set; }
    }
}
