using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Raised with the microphone input level as a whole percentage (0 to 100).
    /// </summary>
    public class MicrophoneInputChangedEventArgs : EventArgs
    {
        public int Value { get; set; }
    }
}
