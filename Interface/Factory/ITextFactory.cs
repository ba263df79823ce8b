using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface ITextFactory
    {
        IText Create(ISprite parentSprite);
        IText Create(string text = "", ISprite parentSprite = null);
        ISeparableText CreateSeparableText(string text, int fontSize);
    }
}
