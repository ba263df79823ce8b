namespace Imagine.Interface.Media
{
    /// <summary>
    /// Marks media that plays as an animation. Nothing is called through it.
    /// </summary>
    public interface IAnimatable
    {
    }
}
