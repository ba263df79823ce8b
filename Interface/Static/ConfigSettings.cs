namespace Imagine.Interface.Static
{
    /// <summary>
    /// Named by a using alias in activity code; nothing is called on it.
    /// </summary>
    public static class ConfigSettings
    {
    }
}
