namespace Imagine.Interface.IResources
{
    /// <summary>
    /// Named by a using alias in activity code; nothing is called on it.
    /// </summary>
    public class Drawing
    {
    }
}
