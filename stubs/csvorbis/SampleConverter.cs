// Stand-in for the csvorbis plugin's SampleConverter: turns raw 16-bit little-endian PCM bytes
// into samples, and samples into floats from -1 to 1. The served NVorbis package decodes Ogg
// streams only and has no such conversion, so it is not used here.
namespace Assets.Plugins.csvorbis
{
    public static class SampleConverter
    {
        /// <summary>
        /// Two bytes per sample, low byte first; a trailing odd byte is dropped.
        /// </summary>
        public static short[] Convert(byte[] data)
        {
            var samples = new short[data.Length / 2];
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = (short)(data[2 * i] | (data[2 * i + 1] << 8));
            }
            return samples;
        }

        /// <summary>
        /// Divides by 32768, so short.MinValue gives exactly -1.
        /// </summary>
        public static float[] Convert(short[] data)
        {
            var samples = new float[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                samples[i] = data[i] / 32768f;
            }
            return samples;
        }
    }
}
