namespace Imagine.Interface.Script
{
    /// <summary>
    /// Named by a using alias in test code; nothing is called through it.
    /// </summary>
    public interface IScript
    {
    }
}
