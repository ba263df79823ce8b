namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Web helper functions. Nothing is called through it.
    /// </summary>
    public interface IWebClientUtil
    {
    }
}
