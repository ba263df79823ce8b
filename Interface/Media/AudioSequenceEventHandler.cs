using Imagine.Interface.Event;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// Handles an audio sequence starting or stopping.
    /// </summary>
    public delegate void AudioSequenceEventHandler(object sender, AudioSequenceEventArgs e);
}
