/*
 * Describes a collectible booster bit: a sprite with a color, a collection color and a value,
 * which appears, flashes and can be collected.
 */
using System;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Framework
{
    public interface IBoosterBit
    {
        event EventHandler Appeared;
        event EventHandler<BoosterBitCollectedEventArgs> Collected;
        ISprite Sprite { get; }
        Interface.Enum.BoosterBitColor Color { get; }
        Interface.Enum.BoosterBitColor CollectionColor { get; }
        int Value { get; }
        void Appear();
        void PrepForDisplay();
        void Flash();
        /// <summary>
        /// Collection is enabled by a call of its own, separate from Appear.
        /// </summary>
        void EnableCollection();
        void Collect();
        /// <summary>
        /// The value can be changed after creation.
        /// </summary>
        void ChangeValue(int newValue);
        void Dispose();
    }
}
