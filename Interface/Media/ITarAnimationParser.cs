namespace Imagine.Interface.Media
{
    /// <summary>
    /// Reads animations packed as tar archives. Nothing is called through it.
    /// </summary>
    public interface ITarAnimationParser
    {
    }
}
