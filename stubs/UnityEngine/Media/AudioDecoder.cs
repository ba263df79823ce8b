// Stand-in helper for the game engine's audio loading (headless): WAV (PCM 8/16/24/32-bit, float) is read
// in full; for Ogg Vorbis only the channels, rate and length are read from the stream headers, and the
// samples stay silent (no decoder here). Nothing can be heard anyway; the length keeps players timed right.
using System;
using System.Text;

namespace UnityEngine
{
    internal static class AudioDecoder
    {
        /// <summary>
        /// The type argument is ignored and the format is chosen from the leading bytes, whereas
        /// Unity decodes according to the AudioType it is given.
        /// </summary>
        internal static AudioClip Decode(string name, byte[] bytes, AudioType type)
        {
            if (bytes == null || bytes.Length < 12)
            {
                return null;
            }
            if (Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF" && Encoding.ASCII.GetString(bytes, 8, 4) == "WAVE")
            {
                return DecodeWav(name, bytes);
            }
            if (Encoding.ASCII.GetString(bytes, 0, 4) == "OggS")
            {
                return ReadOggVorbis(name, bytes);
            }
            return null;
        }

        private static AudioClip DecodeWav(string name, byte[] b)
        {
            int channels = 0, rate = 0, bits = 0, format = 0;
            int pos = 12;
            while (pos + 8 <= b.Length)
            {
                string id = Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                int data = pos + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToUInt16(b, data);
                    channels = BitConverter.ToUInt16(b, data + 2);
                    rate = BitConverter.ToInt32(b, data + 4);
                    bits = BitConverter.ToUInt16(b, data + 14);
                    if (format == 0xFFFE && size >= 26)
                    {
                        // Extensible: the sub-format code comes first in the GUID.
                        format = BitConverter.ToUInt16(b, data + 24);
                    }
                }
                else if (id == "data")
                {
                    if (channels <= 0 || rate <= 0 || bits <= 0)
                    {
                        return null;
                    }
                    size = Math.Min(size, b.Length - data);
                    int bytesPerSample = bits / 8;
                    int count = size / bytesPerSample;
                    int frames = count / channels;
                    if (frames <= 0)
                    {
                        return null;
                    }
                    var samples = new float[frames * channels];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        int at = data + i * bytesPerSample;
                        float v;
                        if (format == 3 && bits == 32)
                        {
                            v = BitConverter.ToSingle(b, at);
                        }
                        else if (bits == 8)
                        {
                            v = (b[at] - 128) / 128f;
                        }
                        else if (bits == 16)
                        {
                            v = BitConverter.ToInt16(b, at) / 32768f;
                        }
                        else if (bits == 24)
                        {
                            v = ((b[at] << 8 | b[at + 1] << 16 | b[at + 2] << 24) >> 8) / 8388608f;
                        }
                        else
                        {
                            v = BitConverter.ToInt32(b, at) / 2147483648f;
                        }
                        samples[i] = v;
                    }
                    return new AudioClip(name, frames, channels, rate, samples);
                }
                pos = data + size + (size & 1);
            }
            return null;
        }

        /// <summary>Finds the Vorbis stream (also inside a video file) and reads its length from the last granule position.</summary>
        private static AudioClip ReadOggVorbis(string name, byte[] b)
        {
            int serial = 0;
            bool found = false;
            int channels = 0, rate = 0;
            long lastGranule = -1;
            int pos = 0;
            while (pos + 27 <= b.Length && Encoding.ASCII.GetString(b, pos, 4) == "OggS")
            {
                int headerType = b[pos + 5];
                long granule = BitConverter.ToInt64(b, pos + 6);
                int pageSerial = BitConverter.ToInt32(b, pos + 14);
                int segments = b[pos + 26];
                int bodyStart = pos + 27 + segments;
                int bodyLength = 0;
                for (int i = 0; i < segments && pos + 27 + i < b.Length; i++)
                {
                    bodyLength += b[pos + 27 + i];
                }
                if (!found && (headerType & 2) != 0 && bodyStart + 16 <= b.Length
                    && b[bodyStart] == 1 && Encoding.ASCII.GetString(b, bodyStart + 1, 6) == "vorbis")
                {
                    found = true;
                    serial = pageSerial;
                    channels = b[bodyStart + 11];
                    rate = BitConverter.ToInt32(b, bodyStart + 12);
                }
                else if (found && pageSerial == serial && granule >= 0)
                {
                    lastGranule = granule;
                }
                pos = bodyStart + bodyLength;
            }
            if (!found || channels <= 0 || rate <= 0)
            {
                return null;
            }
            int frames = (int)Math.Max(0, Math.Min(lastGranule, int.MaxValue / Math.Max(1, channels)));
            return new AudioClip(name, frames, channels, rate, null);
        }
    }
}
