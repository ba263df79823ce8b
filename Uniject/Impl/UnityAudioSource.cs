/*
 * Wraps a Unity AudioSource, forced to 2D with linear rolloff, adding play, pause and resume
 * bookkeeping, clamped seeking and a per-frame volume level. Each Update computes the RMS of the
 * output when the source is playing and the subscription flag is set, then raises
 * VolumeLevelUpdated with the latest value. Pause stores the playhead, which Resume applies after
 * restarting playback. Clip returns the wrapper set through the Clip property, which is separate
 * from clips passed to LoopSound or PlayOneShot.
 */
using QuaviTix.Extensions;
using Imagine.Interface.Primitives;
using UnityEngine;
using System;

namespace Uniject.Impl
{
    public class UnityAudioSource : ComponentBase, IAudioSource
    {
        /// <summary>
        /// Number of output samples read per analysis; the RMS divides by this count.
        /// </summary>
        private const int SAMPLECOUNT = 1024;

        private readonly AudioSource _source;
        private bool _playStarted;
        private float _pauseTime;
        private float _rmsValue;
        private readonly float[] _samples;
        private UnityAudioClip _unityAudioClip;

        public event EventHandler<AudioSampledEventArgs> VolumeLevelUpdated = (object a, AudioSampledEventArgs b) => { }; // this sets the eventHandler to empty so we don't have to check for null, i.e I don't have to worry about whether nobody has subscribed.
        /// <summary>
        /// Callers must set this for AnalyzeSound to run; without it the event still fires every
        /// frame with the last computed level.
        /// </summary>
        public bool IsVolumeEventSubscribed { get; set; }

        public event CuePointReachedEventHandler CuePointReached = (object a, CuePointReachedEventArgs b) => { };

        public UnityAudioSource(GameObjectBase parent, GameObject gameObject) : base(parent)
        {
            _source = gameObject.GetComponent<AudioSource>();
            if (_source == null)
            {
                _source = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
            }
            _source.spatialBlend = 0f; //always set sound as 2D
            _source.rolloffMode = AudioRolloffMode.Linear; //set the rolloff mode to linear

            _samples = new float[SAMPLECOUNT];
        }

        //Get Raw data from the audiosource and calculate volume
        private void AnalyzeSound()
        {
            //put all the data from the sources into the _samples array
            _source.GetOutputData(_samples, 0);

            float sum = 0f;
            for (int i = 0; i < SAMPLECOUNT; i++)
            {
                sum += Mathf.Pow(_samples[i], 2);
            }

            // Root mean square of the block: if every sample is 0.5, the sum of squares is 256 and
            // the level is sqrt(256 / 1024) = 0.5.
            _rmsValue = Mathf.Sqrt(sum / SAMPLECOUNT);
        }

        protected override void Update()
        {
            //check if there is sound coming from the audiosource

            if (IsPlaying && IsVolumeEventSubscribed)
            {
                AnalyzeSound();
            }
            // Raised every frame even when no analysis ran, so listeners then receive the previous
            // RMS value, or 0 if it was never measured.
            VolumeLevelUpdated.RaiseEvent(this, new AudioSampledEventArgs(_rmsValue));
            base.Update();
        }

        //LOOP SOUND
        public void LoopSound(IAudioClip clip)
        {
            _source.loop = true;
            // Casts to UnityAudioClip, so any other IAudioClip implementation throws
            // InvalidCastException. The wrapper held by the Clip property is left unchanged.
            _source.clip = ((UnityAudioClip)clip).InternalUnityObject;
            _source.Play();
        }

        //PLAY ONE SHOT
        public void PlayOneShot(IAudioClip clip)
        {
            _source.PlayOneShot(((UnityAudioClip)clip).InternalUnityObject);
        }

        //PLAY
        public void Play()
        {
            Play(false);
        }

        /// <summary>
        /// Play() rewinds to 0, while Resume passes true to keep the current position. _playStarted
        /// lets HasBeenPlayed tell a finished sound from one that never started.
        /// </summary>
        private void Play(bool overrideStartTime)
        {
            if (!overrideStartTime)
            {
                _source.time = 0;
            }
            _playStarted = true;
            _source.Play();
        }

        public bool IsPlaying
        {
            get { return _source != null && _source.isPlaying;}
        }

        public bool IsPaused
        {
            // Pausing at time 0 stores 0, which reads as not paused.
            get { return _pauseTime > 0; }
        }

        //STOP
        public void Stop()
        {
            if (_source != null)
            {
                _source.Stop();
            }
        }

        //PAUSE
        public void Pause()
        {
            _source.Pause();
            _pauseTime = _source.time;
        }

        //RESUME
        public void Resume()
        {
            // Playback restarts first, then a stored pause time is applied and cleared; if nothing
            // was stored, playback continues from the source's current time.
            Play(true);
            if (IsPaused)
            {
                _source.time = _pauseTime;
                _pauseTime = 0;
            }
        }

        public float Time
        {
            get { return _source != null ? _source.time : 0; }
            set
            {
                if (_source != null)
                {
                    // Clamped to the clip's length: with a 10 s clip, 12 becomes 9.999 and -3
                    // becomes 0.
                    _source.time = Math.Min(Math.Max(0, value), TotalTime - 0.001f);
                }
            }
        }

        public float TotalTime
        {
            // Uses the wrapper from the Clip property, so a clip given only to LoopSound yields 0.
            get { return _source != null && Clip != null ? Clip.Length : 0; }
        }

        public float Volume
        {
            get { return _source.volume; }
            set { _source.volume = value; }
        }

        public void SetPitch(double pitch)
        {
            _source.pitch = (float)pitch;
        }

        public bool Loop
        {
            get { return _source != null && _source.loop; }
            set { if (_source != null) _source.loop = value; }
        }

        public bool HasBeenPlayed
        {
            get
            {
                bool isFinished = false;
                if (_source != null)
                {
                    // True only once Play or Resume has been called and the source has since
                    // stopped; LoopSound and PlayOneShot do not set _playStarted.
                    isFinished = !_source.isPlaying && _playStarted;
                }
                return isFinished;
            }
        }
        public bool Mute
        {
            get { return _source.mute; }
            set { _source.mute = value; }
        }

        public void GetOutputData(float[] samples, int channel)
        {
            _source.GetOutputData(samples, channel);
        }

        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            _source.GetSpectrumData(samples, channel, window);
        }

        public void RaiseCuePointsReached(object sender, CuePointReachedEventArgs args)
        {
            CuePointReached(sender, args);
        }

        public IAudioClip Clip
        {
            get
            {
                if (_source == null)
                    return null;
                
                return _unityAudioClip;
            }
            set
            {
                // The source clip and the wrapper are updated together, so Clip and TotalTime
                // match what the source plays.
                if(value != null)
                {
                    _source.clip = ((UnityAudioClip)value).InternalUnityObject;
                    _unityAudioClip = (UnityAudioClip)value;
                }
                else
                {
                    _source.clip = null;
                    _unityAudioClip = null;
                }
            }
        }

        public override void Dispose()
        {
            CuePointReached = null;
            base.Dispose();
        }
    }
}
