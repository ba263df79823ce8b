using System;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The result of a wave conversion: the converted bytes and their format.
    /// </summary>
    public class WaveConvertCompletedArgs : EventArgs
    {
        public WaveConvertCompletedArgs(byte[] bytes, string format)
        {
            Bytes = bytes;
            Format = format;
        }

        public byte[] Bytes { get; private set; }
        public string Format { get; private set; }
    }
}
