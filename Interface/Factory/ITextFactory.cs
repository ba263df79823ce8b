/*
 * Creates text sprites from a parent sprite, from a string, or from a string with a font size, and
 * also creates separable text.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface ITextFactory
    {
        IText Create(ISprite parentSprite);
        IText Create(string text = "", ISprite parentSprite = null);
        IText Create(string text, double fontSize);
        ISeparableText CreateSeparableText(string text, int fontSize);
    }
}
