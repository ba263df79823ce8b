/*
 * Creates a text input sprite with an optional parent sprite.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface ITextInputFactory
    {
        ITextInput Create(ISprite parent = null);
    }
}
