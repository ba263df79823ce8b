using System;
using Imagine.Interface.Framework;

namespace Imagine.Interface
{
    /// <summary>
    /// Converts recorded wave bytes to the upload format, one recording at a time; each finished
    /// conversion raises ConversionComplete.
    /// </summary>
    public interface IWaveConverter
    {
        event EventHandler<WaveConvertCompletedArgs> ConversionComplete;
        void ConvertFromBytesAsync(byte[] bytes);
        void Reset();
    }
}
