namespace Imagine.Interface.UI
{
    /// <summary>
    /// Mouse buttons the automation can press on UI elements.
    /// </summary>
    public enum AutomationMouseButton
    {
        LeftMouseButton = 0,
    }
}
