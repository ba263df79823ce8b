/*
 * Wraps one named sound so it can be downloaded, started, paused, resumed and stopped, and relays
 * events from its audio source. Built from a media set, it creates and starts one loader per audio
 * record; built from an existing sound channel, it has no loaders and takes its source from the
 * channel. Started and Stopped bracket the time during which cue points and volume levels are
 * forwarded from the source. PauseCount and HasStartBeenCalled decide whether Time is live.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Misc;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Media
{
    public class Audio : IDownloadable, IPausable, IAudio
    {
        private IAudioSource _audioSource;
        private ISoundChannel _soundChannel;

        /// <summary>
        /// Each non-null record from AudioSequenceHelper gets a loader that starts loading at once.
        /// IsDownloaded later polls these loaders.
        /// </summary>
        public Audio(IMediaElementLoaderFactory mediaElementLoaderFactory, IMediaSet mediaSet, string mediaName, AudioType audioType, AudioRequirement requirement = AudioRequirement.Optional)
        {
            MediaSet = mediaSet;

            AudioName = mediaName;
            AudioType = audioType;

            AudioDownloaders = new List<IMediaElementLoader>();

            AudioRequirement = requirement;
            TotalTime = 0;

            foreach (var record in AudioSequenceHelper.GetAudioRecords(this))
            {
                if (record == null)
                    continue;
                var audioRecordLoader = mediaElementLoaderFactory.Create(record);
                audioRecordLoader.Load();
                AudioDownloaders.Add(audioRecordLoader);
            }
        }

        /// <summary>
        /// Wraps an existing channel. In this case no media set is set and the downloader list is empty.
        /// </summary>
        public Audio(ISoundChannel soundChannel, string mediaName = null)
        {
            AudioDownloaders = new List<IMediaElementLoader>();

            if (mediaName != null)
            {
                AudioName = mediaName;
            }

            SetSoundChannel(soundChannel);
        }

        public event CuePointReachedEventHandler CuePointReached;
        public event AudioEventHandler Started;
        public event AudioEventHandler Stopped;
        public event EventHandler<AudioSampledEventArgs> VolumeLevelUpdated;
        public event EventHandler Disposed;
       
        public Activity Activity { get; protected set; }
        public IMediaSet MediaSet { get; protected set; }
        public string AudioName { get; protected set; }
        public AudioType AudioType { get; protected set; }

        public List<IMediaElementLoader> AudioDownloaders { get; protected set; }
        public AudioRequirement AudioRequirement { get; protected set; }

        /// <summary>
        /// Set the audio amplitude.
        /// </summary>
        /// <param name="volume">Amplitude</param>
        public void SetVolume(float volume)
        {
            if (_audioSource != null)
            {
                _audioSource.Volume = volume;
            }
        }

        /// <summary>
        /// Sets the audio to loop if it weren't already.
        /// </summary>
        public void SetLoop(bool loop)
        {
            if (_audioSource != null)
            {
                _audioSource.Loop = loop;
            }
        }

        public ISoundChannel GetSoundChannel()
        {
            return _soundChannel;
        }

        public void SetSoundChannel(ISoundChannel soundChannel)
        {
            _soundChannel = soundChannel;
            // The source comes from the channel, but SetAudioSource can replace it later without
            // changing the channel that Dispose releases.
            _audioSource = soundChannel.AudioSource;
        }

        public void SetAudioSource(IAudioSource audioSource)
        {
            _audioSource = audioSource;
        }

        public void Play()
        {
            this._internal_Start();
        }

        public float Time
        {
            // Reads 0 and ignores writes unless started and not paused, so a paused sound reports
            // 0 rather than its position.
            get { return (IsPlaying) ? _audioSource.Time : 0; }
            set
            {
                if (IsPlaying)
                    _audioSource.Time = value;
            }
        }

        public float TotalTime { get; private set; }


        public void RaiseStartedEvent(object sender, AudioEventArgs e)
        {
            if (Started != null)
                Started(sender, e);

            if (_audioSource != null)
            {
                // This subscription is removed again in RaiseStoppedEvent. Each Started needs a
                // matching Stopped, or the handler would be attached twice.
                _audioSource.CuePointReached += AudioSourceMarkerReached;
                // Volume levels are only measured while someone listens, and, like cues, are
                // forwarded between Started and Stopped.
                if (VolumeLevelUpdated != null)
                {
                    _audioSource.IsVolumeEventSubscribed = true;
                    _audioSource.VolumeLevelUpdated += AudioSourceVolumeLevelUpdated;
                }
            }
        }

        private void AudioSourceVolumeLevelUpdated(object sender, AudioSampledEventArgs e)
        {
            if (VolumeLevelUpdated != null)
                VolumeLevelUpdated(sender, e);
        }

        private void AudioSourceMarkerReached(object sender, CuePointReachedEventArgs e)
        {
            if (CuePointReached != null)
                CuePointReached(sender, e);
        }

        public void RaiseStoppedEvent(object sender, AudioEventArgs e)
        {
            this.Completed();
            if (Stopped != null)
                Stopped(sender, e);

            // Unsubscribes unconditionally; removing a handler that was never added has no effect
            // on a C# event.
            if (_audioSource != null)
            {
                _audioSource.CuePointReached -= AudioSourceMarkerReached;
                _audioSource.VolumeLevelUpdated -= AudioSourceVolumeLevelUpdated;
                _audioSource.IsVolumeEventSubscribed = false;
            }
        }

        /// <summary>
        /// Changes the pitch of the channel this audio plays on; before it has a channel there is
        /// nothing to change.
        /// </summary>
        public void SetPitch(double pitch)
        {
            if (_audioSource != null)
            {
                _audioSource.SetPitch(pitch);
            }
        }

        // To download a single audio I can use the AudioSequence.
        public DownloadWaitEvent Download()
        {
            // A single audio is downloaded as a one-element sequence, so single and batch
            // downloads share one path.
            var sequence = new AudioSequence(new IAudio[] {this});
            return sequence.Download();
        }

        /// <summary>
        /// This class has no single loader; its download state is held in AudioDownloaders instead.
        /// </summary>
        public IMediaElementLoader MediaElementLoader { get { return null; } }

        public bool IsDownloaded
        {
            get
            {
                // True when every loader reports done, and also when the list is empty, as for an
                // audio wrapped around a channel.
                foreach (var mediaElementLoader in AudioDownloaders)
                {
                    if (!mediaElementLoader.CheckDownloadStatus())
                        return false;
                }
                return true;
            }
        }

        public bool HasStartBeenCalled { get; set; }
        public bool HasOnStartedBeenCalled { get; set; }
        public int PauseCount { get; set; }

        public bool IsPaused
        {
            // Paused while any pause is outstanding; for example, with PauseCount at 2 the count
            // must fall back to 0 before IsPlaying can be true again.
            get { return PauseCount > 0; }
        }

        public bool IsPlaying
        {
            get { return HasStartBeenCalled && !IsPaused; }
        }

        public void OnStart()
        {
            // Requires an audio source, unlike OnStop, which tolerates a missing one. TotalTime is
            // read from the source each time playback starts.
            TotalTime = CalculateTotalTime();
            _audioSource.Play();
        }

        private float CalculateTotalTime()
        {
            return _audioSource.TotalTime;
        }

        public void OnStop()
        {
            if (_audioSource != null)
            {
                _audioSource.Stop();
            }
        }

        public void OnPause()
        {
            _audioSource.Pause();
        }

        public void OnResume()
        {
            _audioSource.Resume();
        }

        public void Dispose()
        {
            CuePointReached = null;
            Started = Stopped = null;

            if (_soundChannel != null)
                _soundChannel.Dispose();

            Disposed.RaiseEvent(this, new EventArgs());
        }
    }
}
