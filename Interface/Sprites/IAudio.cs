/*
 * Covers a downloadable, pausable, disposable audio clip: float position and length, loop and
 * pitch control, a swappable audio source, sound-channel access, and events for start, stop, cue
 * points and sampled volume.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Sprites
{
    public interface IAudio : IDownloadable, IPausable, IDisposable
    {
        event CuePointReachedEventHandler CuePointReached;
        event AudioEventHandler Started;
        event AudioEventHandler Stopped;
        event EventHandler<AudioSampledEventArgs> VolumeLevelUpdated;
        List<IMediaElementLoader> AudioDownloaders { get; }
        string AudioName { get; }
        AudioRequirement AudioRequirement { get; }
        AudioType AudioType { get; }
        IMediaSet MediaSet { get; }
        float Time { get; set; }
        float TotalTime { get; }
        ISoundChannel GetSoundChannel();
        void Play();
        /// <summary>
        /// These raisers are public, so code other than the implementer can fire Started and
        /// Stopped with a sender and arguments of its choosing.
        /// </summary>
        void RaiseStartedEvent(object sender, AudioEventArgs e);
        void RaiseStoppedEvent(object sender, AudioEventArgs e);
        void SetAudioSource(IAudioSource audioSource);
        void SetLoop(bool loop = true);
        void SetPitch(double pitch);
    }
}
