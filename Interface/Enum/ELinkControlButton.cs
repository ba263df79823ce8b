namespace Imagine.Interface.Enum
{
    /// <summary>
    /// Mouse button numbers as the automation controller takes them (an int button id, as the
    /// engine's input numbers its buttons).
    /// </summary>
    public static class ELinkControlButton
    {
        public const int Left = 0;
    }
}
