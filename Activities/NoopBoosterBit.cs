/*
 * Implements IBoosterBit with methods that do nothing and properties left at their defaults, so
 * code that needs a booster bit can run without a sprite.
 */
using System;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities
{
    public class NoopBoosterBit : IBoosterBit
    {
        /// <summary>
        /// Neither event is ever raised here, so attached handlers are never called.
        /// </summary>
        public event EventHandler Appeared;
        public event EventHandler<BoosterBitCollectedEventArgs> Collected;
        public BoosterBitColor CollectionColor { get; private set; }
        public BoosterBitColor Color { get; private set; }
        public ISprite Sprite { get; private set; }
        public int Value { get; private set; }

        public void Appear() { }

        public void ChangeValue(int newValue) { }

        public void Collect() { }

        public void Dispose() { }

        public void EnableCollection() { }

        public void Flash() { }

        public void PrepForDisplay() { }

        public void SetCollectionColor(BoosterBitColor color, IGraphic graphic) { }
    }
}
