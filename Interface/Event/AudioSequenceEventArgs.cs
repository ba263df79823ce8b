using System;
using Imagine.Interface.Media;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised when an audio sequence starts or stops: the sequence, why it played, and (on stop)
    /// whether it was interrupted.
    /// </summary>
    public class AudioSequenceEventArgs : EventArgs
    {
        public AudioSequenceEventArgs(AudioSequence audioSequence, AudioSequencePlayingMode playingMode, bool interrupted)
        {
            AudioSequence = audioSequence;
            PlayingMode = playingMode;
            Interrupted = interrupted;
        }

        public AudioSequence AudioSequence { get; private set; }

        public AudioSequencePlayingMode PlayingMode { get; private set; }

        public bool Interrupted { get; private set; }
    }
}
