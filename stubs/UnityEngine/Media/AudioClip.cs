// Stand-in for the game engine's AudioClip: headless, written from the callers.
// Samples are kept in memory (interleaved floats); length follows from samples and frequency.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float[] _data;
        private int _samples;
        private int _channels;
        private int _frequency;

        private AudioClip()
        {
            _channels = 1;
        }

        internal AudioClip(string name, int lengthSamples, int channels, int frequency, float[] data)
        {
            this.name = name;
            _samples = lengthSamples;
            _channels = channels;
            _frequency = frequency;
            // Silent samples are made only when first asked for.
            _data = data;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0)
            {
                throw new ArgumentException("Length of created clip must be larger than 0");
            }
            if (channels <= 0)
            {
                throw new ArgumentException("Number of channels in created clip must be greater than 0");
            }
            if (frequency <= 0)
            {
                throw new ArgumentException("Frequency in created clip must be greater than 0");
            }
            return new AudioClip(name, lengthSamples, channels, frequency, null);
        }

        [Obsolete("The _3D argument of AudioClip is deprecated. Use the spatialBlend property of AudioSource instead to morph between 2D and 3D playback.")]
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return Create(name, lengthSamples, channels, frequency, stream);
        }

        /// <summary>Number of sample frames (per channel).</summary>
        public int samples
        {
            get { return _samples; }
        }

        public int channels
        {
            get { return _channels; }
        }

        public int frequency
        {
            get { return _frequency; }
        }

        /// <summary>Length in seconds.</summary>
        public float length
        {
            get { return _frequency > 0 ? (float)_samples / _frequency : 0f; }
        }

        public bool isReadyToPlay
        {
            get { return true; }
        }

        internal float[] Data
        {
            get { return _data ?? (_data = new float[_samples * _channels]); }
        }

        /// <summary>Copies interleaved samples starting at sample frame offsetSamples; wraps round at the end.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || _samples == 0)
            {
                return false;
            }
            float[] all = Data;
            int start = offsetSamples * _channels;
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = all[(start + i) % all.Length];
            }
            return true;
        }

        /// <summary>Writes interleaved samples starting at sample frame offsetSamples; wraps round at the end.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || _samples == 0)
            {
                return false;
            }
            float[] all = Data;
            int start = offsetSamples * _channels;
            for (int i = 0; i < data.Length; i++)
            {
                all[(start + i) % all.Length] = data[i];
            }
            return true;
        }
    }
}
