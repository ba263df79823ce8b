using System;
using Imagine.Interface.Enum;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// A protected key combination pressed, by the action it asks for. A key that skips ahead also
    /// says how the skipped step is to be counted.
    /// </summary>
    public class ProtectedKeysEventArgs : EventArgs
    {
        public ProtectedKeysEventArgs(ProtectedKeyAction action, SkipType? skippedType = null)
        {
            Action = action;
            SkippedType = skippedType;
        }

        public ProtectedKeyAction Action { get; private set; }

        public SkipType? SkippedType { get; private set; }
    }
}
