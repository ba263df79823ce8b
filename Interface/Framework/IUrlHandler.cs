/*
 * Declares one operation that handles a URL given as a string.
 */
namespace Imagine.Interface.Framework
{
    public interface IUrlHandler
    {
        void HandleUrl(string url);
    }
}
