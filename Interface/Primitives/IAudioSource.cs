/*
 * Declares an audio source with play, pause, resume and stop, time, volume, pitch, looping, mute,
 * an assignable clip and output sampling. It exposes RaiseCuePointsReached alongside the
 * CuePointReached event, and VolumeLevelUpdated together with a settable subscribed flag.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IAudioSource
    {
        event CuePointReachedEventHandler CuePointReached;
        event System.EventHandler<AudioSampledEventArgs> VolumeLevelUpdated;
        bool IsVolumeEventSubscribed { get; set; }
        void Play();
        bool IsPlaying { get; }
        bool IsPaused { get; }
        void Stop();
        void Pause();
        void Resume();
        float Time { get; set; }
        float TotalTime { get; }
        float Volume { get; set; }
        void SetPitch(double pitch);
        bool Loop { get; set; }
        bool HasBeenPlayed { get; }
        bool Mute { get; set; }
        void GetOutputData(float[] samples, int channel);
        void RaiseCuePointsReached(object sender, CuePointReachedEventArgs args);
        IAudioClip Clip { get; set; }
    }
}
