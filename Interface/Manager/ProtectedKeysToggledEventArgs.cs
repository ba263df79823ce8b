using System;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// The protected keys switched on or off: NewValue is the new state.
    /// </summary>
    public class ProtectedKeysToggledEventArgs : EventArgs
    {
        public bool NewValue { get; set; }
    }
}
