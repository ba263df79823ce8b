/*
 * Wraps clip data: the sample array, samples, channels, frequency, length, and disposal.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IAudioClip
    {
        float[] GetData();
        int Samples { get; }
        int Channels { get; }
        int Frequency { get; }
        float Length { get; }
        void Dispose();
    }
}
