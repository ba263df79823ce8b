using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Raised with the volume level (root mean square of the samples, 0 to 1) of the audio or
    /// microphone input just sampled.
    /// </summary>
    public class AudioSampledEventArgs : EventArgs
    {
        public AudioSampledEventArgs(float level)
        {
            Level = level;
        }

        public float Level { get; private set; }
    }
}
