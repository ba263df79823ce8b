using System;
using Imagine.Interface.Framework;

namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// A booster bit collected by the student; the bit carries its value and collection color.
    /// </summary>
    public class BoosterBitCollectedEventArgs : EventArgs
    {
        public BoosterBitCollectedEventArgs(IBoosterBit boosterBit)
        {
            BoosterBit = boosterBit;
        }

        public IBoosterBit BoosterBit { get; private set; }
    }
}
