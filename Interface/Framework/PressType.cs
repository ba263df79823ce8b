namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Stages of a press. PRESSED is the same as Pressed.
    /// </summary>
    public enum PressType
    {
        PressBegan,
        PressEnded,
        Pressed,
        PRESSED = Pressed
    }
}
