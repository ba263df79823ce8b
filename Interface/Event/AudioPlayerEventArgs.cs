using System;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised when the audio player component starts or stops its audio. EndReached tells a stop
    /// at the end of the audio from a stop part-way.
    /// </summary>
    public class AudioPlayerEventArgs : EventArgs
    {
        public AudioPlayerEventArgs(AudioEventArgs audioEventArgs)
        {
            AudioEventArgs = audioEventArgs;
        }

        public AudioEventArgs AudioEventArgs { get; private set; }

        public bool EndReached { get; set; }
    }
}
