/*
 * Central audio contract. It plays a single audio, a sequence or audio given by name, returning an
 * AudioWaitEvent, and plays sound effects separately, returning an SfxWaitEvent. An instruction is
 * either played through PlayInstruction or recorded with SetLastInstruction, and can then be read
 * back with GetLastInstruction or replayed through three replay methods. Interrupt methods stop
 * everything, the current audio, the sequence, or particular sound-effect channels. Started and
 * stopped events are raised for both single audio and sequences.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IAudioManager
    {
        event AudioSequenceEventHandler AudioSequenceStarted;
        event AudioSequenceEventHandler AudioSequenceStopped;
        event AudioEventHandler AudioStarted;
        event AudioEventHandler AudioStopped;
        bool IsFinished { get; set; }
        int GetFadeL1TimesThrough();
        AudioSequence GetLastInstruction();
        IAudio GetSingleSoundFxChannel();
        void InterruptAllAudio();
        void InterruptAudio();
        void InterruptAudioSequence();
        void InterruptNonSingleChannelSfx();
        void InterruptSfxChannel();
        void InterruptSingleChannelSfx();
        void PauseAllSfx();
        void PauseSfx(IAudio audio, bool singleChannel = false);
        void PauseSfx(string sfxName, bool singleChannel = false);
        /// <summary>
        /// The pauseAllSfxWhilePlaying flag defaults to false on every Play and PlayInstruction
        /// overload.
        /// </summary>
        AudioWaitEvent Play(AudioSequence audioSequence, bool pauseAllSfxWhilePlaying = false);
        AudioWaitEvent Play(IAudio audio, bool pauseAllSfxWhilePlaying = false);
        AudioWaitEvent Play(string audioName, AudioType audioType, bool pauseAllSfxWhilePlaying = false);
        /// <summary>
        /// This overload takes an IAudioClip and returns void, so it provides no wait event.
        /// </summary>
        void Play(string audioName, IAudioClip audioClip);
        AudioWaitEvent PlayInstruction(AudioSequence audioSequence, bool pauseAllSfxWhilePlaying = false);
        AudioWaitEvent PlayInstruction(IAudio audio, bool pauseAllSfxWhilePlaying = false);
        AudioWaitEvent PlayInstruction(string audioName, AudioType audioType, bool pauseAllSfxWhilePlaying = false);
        /// <summary>
        /// The defaults are volume 0.5, no looping and not the single channel.
        /// </summary>
        SfxWaitEvent PlaySfx(IAudio audio, float volume = 0.5f, bool loop = false, bool singleChannel = false);
        SfxWaitEvent PlaySfx(string sfx);
        AudioWaitEvent ReplayLastInstruction();
        AudioWaitEvent ReplayLastInstructionL1();
        AudioWaitEvent ReplayLastInstructionTimeOut();
        void ResumeAllSfx();
        void ResumeSfx(IAudio audio, bool singleChannel = false);
        void ResumeSfx(string sfxName, bool singleChannel = false);
        void SetLastInstruction(AudioSequence audioSequence);
        void SetLastInstruction(IAudio audio);
        void SetLastInstruction(string audioName, AudioType audioType);
        void SetLoopSfxChannel(bool loop);
    }
}
