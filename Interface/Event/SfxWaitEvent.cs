using Imagine.Interface.Primitives;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until a sound effect's channel has stopped playing; a paused channel is still
    /// waited on. Interrupting stops the sound.
    /// </summary>
    public class SfxWaitEvent : WaitEvent
    {
        private readonly ISoundChannel _soundChannel;

        public SfxWaitEvent(ISoundChannel soundChannel)
        {
            _soundChannel = soundChannel;
        }

        public override bool IsFinished
        {
            get
            {
                if (_soundChannel == null || _soundChannel.AudioSource == null)
                    return true;
                return !_soundChannel.AudioSource.IsPlaying && !_soundChannel.AudioSource.IsPaused;
            }
        }

        public override void Interrupt()
        {
            if (_soundChannel != null && _soundChannel.AudioSource != null)
                _soundChannel.AudioSource.Stop();
        }
    }
}
