/*
 * Asynchronously checks a demo code and yields whether it is valid.
 */
using QuaviTix.Tasks;

namespace Imagine.Interface.Framework
{
    public interface IDemoAuthorization
    {
        Task<bool> ValidateCode(string code);
    }
}
