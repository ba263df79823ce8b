/*
 * Declares a meter under a parent sprite that is updated by percentage and by booster-bit color.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Media
{
    public interface ILevelBar
    {
        ISprite Parent { get; set; }
        void Init();
        void UpdateMeter(float percentage);
        void TokensUpdated(BoosterBitColor color);
    }
}
