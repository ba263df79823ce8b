using System;
using Imagine.Interface;
using Imagine.Interface.Framework;
using QuaviTix.Extensions;

namespace Uniject.Impl
{
    /// <summary>
    /// The engine's wave converter. The players' native encoders are not part of the engine, so a
    /// recording is uploaded in the format it was recorded in: each conversion hands the wave
    /// bytes back as "wav".
    /// </summary>
    public class UnityWaveConverter : IWaveConverter
    {
        public event EventHandler<WaveConvertCompletedArgs> ConversionComplete;

        public void ConvertFromBytesAsync(byte[] bytes)
        {
            ConversionComplete.RaiseEvent(this, new WaveConvertCompletedArgs(bytes, "wav"));
        }

        public void Reset()
        {
        }
    }
}
