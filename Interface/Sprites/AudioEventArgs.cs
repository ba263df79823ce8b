using System;
using Imagine.Interface.Media;

namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// An audio starting or stopping: the audio, the record it was played from (null for a sound
    /// effect), and whether it was cut off before its end.
    /// </summary>
    public class AudioEventArgs : EventArgs
    {
        public AudioEventArgs(IAudio audio, AudioRecord audioRecord, bool interrupted)
        {
            Audio = audio;
            AudioRecord = audioRecord;
            Interrupted = interrupted;
        }

        public IAudio Audio { get; private set; }

        public AudioRecord AudioRecord { get; private set; }

        public bool Interrupted { get; private set; }
    }
}
