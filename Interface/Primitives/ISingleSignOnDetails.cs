/*
 * Single sign-on settings: asynchronous initialization, an enabled check and a redirect URL.
 */
using Agatha.Common;
using Imagine.Interface.Framework;
using QuaviTix.Tasks;

namespace Imagine.Interface.Primitives
{
    public interface ISingleSignOnDetails
    {
        string GetRedirectUrl();
        bool IsSingleSignOnEnabled();
        Task<SingleSignOnDetailsResult> Intialize();
    }
}
