namespace Imagine.Interface.Types
{
    /// <summary>
    /// Named by a using alias in test code; nothing is called on it.
    /// </summary>
    public class Gender
    {
    }
}
