using System;
using Imagine.Interface.Media;

namespace Imagine.Interface.Components
{
    public interface IAudioSyncHighlighter : IDisposable
    {
        event AudioSequenceEventHandler Stopped;

        /// <summary>
        /// Starts the highlighting again from the first cue point, so the audio can be replayed
        /// with the text highlighted from its first word.
        /// </summary>
        void ResetCuePointIndex();
    }
}
