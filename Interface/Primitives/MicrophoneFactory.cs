namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Named by a using alias in the activity factory; nothing is called on it.
    /// </summary>
    public class MicrophoneFactory
    {
    }
}
