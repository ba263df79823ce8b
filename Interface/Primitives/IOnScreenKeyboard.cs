namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// The device's on-screen keyboard. Nothing is called through it.
    /// </summary>
    public interface IOnScreenKeyboard
    {
    }
}
