using System;

namespace Imagine.Interface.Enum.Automation
{
    /// <summary>
    /// Changed is 0, so it cannot be tested as a flag. HasFlag(Changed) is always true, so compare
    /// for equality instead.
    /// </summary>
    [Flags]
    public enum KeyboardEvent
    {
        /// <summary>
        /// Default event type for SendKey, SendString, SetString and PressKey.
        /// </summary>
        Changed = 0,

        /// <summary>
        /// The remaining members are single bits and can be combined, for example Completed | Hide.
        /// </summary>
        Completed = 1 << 0, 

        Next = 1 << 1,

        Show = 1 << 2,

        Hide = 1 << 3,

        /// <summary>
        /// Names the keyboard and the tests use: the On* names are the events the automation
        /// keyboard raises; a key press raises the changed event.
        /// </summary>
        OnChanged = Changed,

        OnComplete = Completed,

        OnNextInput = Next,

        Press = Changed,

        KeyPress = Changed,

        PressAndRelease = Changed,

    }
}
