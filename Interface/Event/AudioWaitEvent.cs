using Imagine.Interface.Factory;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until the audio manager has finished the audio (or audio sequence) it is playing.
    /// Interrupting cuts the sequence short.
    /// </summary>
    public class AudioWaitEvent : WaitEvent
    {
        private readonly IAudioManager _audioManager;

        public AudioWaitEvent(IAudioManager audioManager)
        {
            _audioManager = audioManager;
        }

        public override bool IsFinished
        {
            get { return _audioManager.IsFinished; }
        }

        public override void Interrupt()
        {
            _audioManager.InterruptAudioSequence();
        }
    }
}
