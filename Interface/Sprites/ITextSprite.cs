namespace Imagine.Interface.Sprites
{
    public interface ITextSprite
    {
    }
}
