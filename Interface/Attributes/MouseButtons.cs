namespace Imagine.Interface.Attributes
{
    /// <summary>
    /// Mouse buttons the automation controller can press and release. The spellings the tests use
    /// for the left button share one value.
    /// </summary>
    public enum MouseButtons
    {
        Left = 0,
        LeftButton = Left,
        LEFT_BUTTON = Left,
    }
}
