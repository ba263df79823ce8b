// Stand-in for the game engine's AudioSource: headless, written from the callers.
// Nothing is heard; a played clip counts as playing until its length has passed in engine time (Time.time),
// scaled by pitch, and the output samples are read from the clip at the current position.
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private float _volume = 1f;
        private float _pitch = 1f;
        private bool _running;
        private float _position;
        private float _runStartTime;
        private float _oneShotEndTime = float.NegativeInfinity;

        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                if (!ReferenceEquals(_clip, value))
                {
                    _running = false;
                    _position = 0f;
                }
                _clip = value;
            }
        }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return _pitch; }
            set
            {
                // Keeps the current position when the rate changes.
                float now = time;
                _pitch = value;
                if (_running)
                {
                    _position = now;
                    _runStartTime = Time.time;
                }
            }
        }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public float spatialBlend { get; set; }

        public AudioRolloffMode rolloffMode { get; set; }

        private float ClipLength
        {
            get { return _clip == null ? 0f : _clip.length; }
        }

        /// <summary>Position in seconds, without checking whether the clip has ended.</summary>
        private float RawTime
        {
            get
            {
                if (!_running)
                {
                    return _position;
                }
                return _position + (Time.time - _runStartTime) * _pitch;
            }
        }

        private bool MainPlaying
        {
            get
            {
                if (!_running || _clip == null)
                {
                    return false;
                }
                if (loop)
                {
                    return true;
                }
                float t = RawTime;
                return t >= 0f && t < ClipLength;
            }
        }

        public bool isPlaying
        {
            get { return MainPlaying || Time.time < _oneShotEndTime; }
        }

        /// <summary>Playback position in seconds; 0 once a clip has played to its end.</summary>
        public float time
        {
            get
            {
                if (!_running)
                {
                    return _position;
                }
                float length = ClipLength;
                float t = RawTime;
                if (length <= 0f)
                {
                    return 0f;
                }
                if (loop)
                {
                    t %= length;
                    return t < 0f ? t + length : t;
                }
                return t >= length ? 0f : t;
            }
            set
            {
                _position = value;
                if (_running)
                {
                    _runStartTime = Time.time;
                }
            }
        }

        public void Play()
        {
            if (_clip == null)
            {
                return;
            }
            if (MainPlaying)
            {
                // Playing again restarts from the beginning.
                _position = 0f;
            }
            else if (_running)
            {
                // The previous play ran to its end.
                _position = 0f;
            }
            _running = true;
            _runStartTime = Time.time;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// volumeScale is ignored, and the one-shot clip's samples never reach GetOutputData; only
        /// the time it keeps isPlaying true is tracked, whereas Unity plays the clip over the
        /// source.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || _pitch == 0f)
            {
                return;
            }
            _oneShotEndTime = Math.Max(_oneShotEndTime, Time.time + clip.length / Math.Abs(_pitch));
        }

        public void Stop()
        {
            _running = false;
            _position = 0f;
            _oneShotEndTime = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (_running)
            {
                _position = time;
                _running = false;
            }
        }

        /// <summary>Carries on from where Pause left off.</summary>
        public void UnPause()
        {
            if (!_running && _clip != null && _position > 0f)
            {
                _running = true;
                _runStartTime = Time.time;
            }
        }

        /// <summary>Fills samples with what the source is outputting on the channel now (silence when stopped or muted).</summary>
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
            if (!MainPlaying || mute || _clip.samples == 0)
            {
                return;
            }
            float[] data = _clip.Data;
            int channels = _clip.channels;
            int ch = Math.Min(Math.Max(channel, 0), channels - 1);
            int frame = (int)(time * _clip.frequency);
            // The samples end at the current position.
            int first = frame - samples.Length;
            for (int i = 0; i < samples.Length; i++)
            {
                int f = first + i;
                if (f < 0)
                {
                    continue;
                }
                f %= _clip.samples;
                samples[i] = data[f * channels + ch] * _volume;
            }
        }

        /// <summary>Magnitude spectrum of the current output on the channel, windowed; samples.Length bins.</summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length;
            var input = new float[n * 2];
            GetOutputData(input, channel);
            int m = input.Length;
            for (int i = 0; i < m; i++)
            {
                input[i] *= WindowWeight(window, i, m);
            }
            for (int k = 0; k < n; k++)
            {
                double re = 0, im = 0;
                for (int i = 0; i < m; i++)
                {
                    double angle = -2.0 * Math.PI * k * i / m;
                    re += input[i] * Math.Cos(angle);
                    im += input[i] * Math.Sin(angle);
                }
                samples[k] = (float)(Math.Sqrt(re * re + im * im) / m);
            }
        }

        private static float WindowWeight(FFTWindow window, int i, int m)
        {
            double x = (double)i / (m - 1);
            switch (window)
            {
                case FFTWindow.Triangle:
                    return (float)(1.0 - Math.Abs(2.0 * x - 1.0));
                case FFTWindow.Hamming:
                    return (float)(0.54 - 0.46 * Math.Cos(2 * Math.PI * x));
                case FFTWindow.Hanning:
                    return (float)(0.5 - 0.5 * Math.Cos(2 * Math.PI * x));
                case FFTWindow.Blackman:
                    return (float)(0.42 - 0.5 * Math.Cos(2 * Math.PI * x) + 0.08 * Math.Cos(4 * Math.PI * x));
                case FFTWindow.BlackmanHarris:
                    return (float)(0.35875 - 0.48829 * Math.Cos(2 * Math.PI * x) + 0.14128 * Math.Cos(4 * Math.PI * x) - 0.01168 * Math.Cos(6 * Math.PI * x));
                default:
                    return 1f;
            }
        }
    }
}
