/*
 * Encodes an IAudioClip's float samples as a 16-bit PCM WAV byte array. ConvertToMemoryStream
 * scales each sample to a short and writes the raw bytes. WriteHeader then seeks back to offset 0
 * and writes the RIFF, fmt and data fields over the start of that stream. Clips whose Frequency is
 * 1 or less produce an empty array.
 */
using System;
using Imagine.Interface.Primitives;
using System.IO;
using System.Text;

namespace Uniject.Impl
{
    public static class AudioClipExtensions
    {
        /// <summary>
        /// Byte length of the RIFF, fmt and data fields that WriteHeader writes.
        /// </summary>
        private const int HEADER_SIZE = 44;

        public static byte[] GetWavBytes(this IAudioClip clip)
        {
            if (clip.Frequency > 1)
            {
                using (MemoryStream stream = ConvertToMemoryStream(clip))
                {
                    WriteHeader(stream, clip);
                    return stream.ToArray();
                }
            }
            return new byte[0];
        }

        /// <summary>
        /// Convert AudioClip data into wav file format.
        /// </summary>
        private static MemoryStream ConvertToMemoryStream(IAudioClip clip)
        {
            float[] samples = clip.GetData();
            var intData = new Int16[samples.Length];
            var bytesData = new Byte[samples.Length * 2];

            for (int i = 0; i < samples.Length; i++)
            {
                // Scales by 32767 and truncates toward zero: 0.5 becomes 16383 and -1.0 becomes
                // -32767.
                intData[i] = (short)(samples[i] * Int16.MaxValue);
            }

            // BlockCopy copies the shorts' bytes in the machine's byte order, two bytes per
            // sample.
            Buffer.BlockCopy(intData, 0, bytesData, 0, bytesData.Length);
            MemoryStream stream = new MemoryStream();
            stream.Write(bytesData, 0, bytesData.Length);
            return stream;
        }

        private static void WriteHeader(Stream stream, IAudioClip clip)
        {
            int frequency = clip.Frequency;
            int channels = clip.Channels;
            int samples = clip.Samples;

            // Going back to offset 0 puts the header at the front of the stream. stream.Length is
            // already fixed by the sample bytes written earlier.
            stream.Seek(0, SeekOrigin.Begin);

            byte[] riff = Encoding.UTF8.GetBytes("RIFF");
            stream.Write(riff, 0, 4);
            // The RIFF chunk size is the whole stream length minus 8, the bytes taken by "RIFF"
            // and this field.
            Byte[] chunkSize = BitConverter.GetBytes(stream.Length - 8);
            stream.Write(chunkSize, 0, 4);

            Byte[] wave = Encoding.UTF8.GetBytes("WAVE");
            stream.Write(wave, 0, 4);

            Byte[] fmt = Encoding.UTF8.GetBytes("fmt ");
            stream.Write(fmt, 0, 4);

            Byte[] subChunk1 = BitConverter.GetBytes(16);
            stream.Write(subChunk1, 0, 4);

            UInt16 one = 1;
            Byte[] audioFormat = BitConverter.GetBytes(one);
            stream.Write(audioFormat, 0, 2);

            // GetBytes on an int gives four bytes; only the first two are written for this 16-bit
            // field.
            var numChannels = BitConverter.GetBytes(channels);
            stream.Write(numChannels, 0, 2);

            var sampleRate = BitConverter.GetBytes(frequency);
            stream.Write(sampleRate, 0, 4);

            // Bytes per second for 16-bit samples: 44100 Hz stereo gives 44100 × 2 × 2 = 176400.
            var byteRate = BitConverter.GetBytes(frequency * channels * 2);
            stream.Write(byteRate, 0, 4);

            // Bytes per sample frame: 2 channels give 4.
            UInt16 blockAlign = (ushort)(channels * 2);
            stream.Write(BitConverter.GetBytes(blockAlign), 0, 2);

            UInt16 bps = 16;
            Byte[] bitsPerSample = BitConverter.GetBytes(bps);
            stream.Write(bitsPerSample, 0, 2);

            Byte[] datastring = Encoding.UTF8.GetBytes("data");
            stream.Write(datastring, 0, 4);

            Byte[] subChunk2 = BitConverter.GetBytes(samples * channels * 2 - HEADER_SIZE);
            stream.Write(subChunk2, 0, 4);
        }
    }
}
