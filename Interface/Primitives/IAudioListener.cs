namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// The scene's audio listener. Nothing is called through it.
    /// </summary>
    public interface IAudioListener
    {
    }
}
