/*
 * Creates booster bits by color, creates an orange one holding a value, and sets the purple
 * probability as a float.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;

namespace Imagine.Interface.Factory
{
    public interface IBoosterBitFactory
    {
        IBoosterBit Create(BoosterBitColor color);
        IBoosterBit CreateOrangeBoosterBit(int value);
        void SetPurpleProbability(float probability);
    }
}
